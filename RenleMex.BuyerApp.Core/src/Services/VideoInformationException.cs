/*
 * Memberless exception published as video state when video details cannot be fetched or
 * subscribed.
 */
using System;

namespace RenleMex.BuyerApp.Core.Services
{
    public class VideoInformationException : Exception
    {
    }
}
