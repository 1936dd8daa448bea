/*
 * A concrete dispatcher for pairs of integers that uses the base queue unchanged and accepts every
 * event.
 */
using System;
using Microsoft.Extensions.Logging;

namespace JaltaLio.Mobile.Application.BusinessLogic.Services
{
    public class TagSearchResultEventDispatcher : BaseDispatcher<Tuple<int, int>>
    {
        public TagSearchResultEventDispatcher(ILogger logger) 
            : base(logger)
        {
        }
    }
}
