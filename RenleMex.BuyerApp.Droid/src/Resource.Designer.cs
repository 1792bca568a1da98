using _Microsoft.Android.Resource.Designer;
using System.Runtime.CompilerServices;

namespace RenleMex.BuyerApp.Droid
{
    public class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant
    {
    }
}
