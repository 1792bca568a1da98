/*
 * Target service with a settable icon-type string; InitializeABTesting awaits an already completed
 * task, so callers resume at once with no work done.
 */
using System;
using RenleMex.BuyerApp.Core.Helpers;
using RenleMex.BuyerApp.Core.Services;
using Newtonsoft.Json;
using Com.Adobe.Marketing.Mobile;
using AndroidX.Lifecycle;
using System.Threading.Tasks;
using Java.Util;

namespace RenleMex.BuyerApp.Droid.Helpers;

public class TargetService : ITargetService
{
    public string HelpAndSupportIconType { get; set; }

    public TargetService()
    {
    }

    public async Task InitializeABTesting()
    {
        await Task.FromResult(true);
    }
}
