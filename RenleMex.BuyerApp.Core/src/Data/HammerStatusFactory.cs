/*
 * Converts a connect-to-sale lot status plus a provisional flag into the app's hammer status. Each
 * of going once, going twice and sold maps to either its provisional or its firm variant,
 * depending on the flag.
 */
using RenleMex.BuyerApp.Api.Data.LiveOnlineApi.ConnectToSale;

namespace RenleMex.BuyerApp.Core.Data
{
	public static class HammerStatusFactory
    {
        public static HammerStatus From(LotStatus connectToSaleValue, bool isProvisional)
        {
            switch (connectToSaleValue)
            {
                // The isProvisional flag only affects these three statuses.
                case LotStatus.GoingOnce:
                    if (isProvisional)
                    {
                        return HammerStatus.GoingOnceProvisionally;
                    }
                    else
                    {
                        return HammerStatus.GoingOnce;
                    }

                case LotStatus.GoingTwice:
                    if (isProvisional)
                    {
                        return HammerStatus.GoingTwiceProvisionally;
                    }
                    else
                    {
                        return HammerStatus.GoingTwice;
                    }

                case LotStatus.Sold:
                    if (isProvisional)
                    {
                        return HammerStatus.SoldProvisionally;
                    }
                    else
                    {
                        return HammerStatus.Sold;
                    }

                // Any other lot status gives Unknown whatever the flag is, so a status outside the
                // three cases with isProvisional true still returns Unknown.
                default:
                    return HammerStatus.Unknown;
            }
        }
    }
}
