/*
 * Exception type that adds nothing beyond the parameterless base Exception.
 */
using System;

namespace RenleMex.BuyerApp.Core.Services
{
    public class SearchNameAlreadyExistsException : Exception
    {
        public SearchNameAlreadyExistsException()
        {
        }
    }
}
