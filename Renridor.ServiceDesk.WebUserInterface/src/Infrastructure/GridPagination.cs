/*
 * Turns the start and page-size strings of a grid request into row offsets for the current,
 * previous and next pages. The string constructor parses both values and derives StartPrevious and
 * StartNext from them, while SetToDefault supplies a first page of DefaultShowPerPage rows when
 * either value is missing. RecalculateNextPage is meant to be called afterwards, once the caller
 * knows how many items remain.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure {

    public class GridPaginationLabels: LanguageLabelsContainer {
        /// <summary>
        /// Its text prefixes the message of the exception thrown when the paging strings cannot be
        /// parsed.
        /// </summary>
        public static readonly ILabel InvalidGridPagingParameters = Label("Invalid grid paging parameters.").WithGuid(@"{12C93960-766C-4493-841C-812742088AE3}");
    }

    public class GridPagination{
        /// <summary>
        /// Static and writable, so a change applies to every later default-constructed or fallback
        /// instance.
        /// </summary>
        public static int DefaultShowPerPage = 1000;
        public GridPagination()
        {
            SetToDefault();
        }

        public GridPagination(string start, string showPerPage){         
            try
            {          
                // A null or empty value in either string falls back to defaults without throwing;
                // parsing happens only when both are present.
                if(!string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(showPerPage))
                {
                    this.Start = int.Parse(start);
                    this.ShowPerPage = int.Parse(showPerPage);

			        if (this.ShowPerPage > 50) {
				        this.ShowPerPage = GridPagination.DefaultShowPerPage;
			        }

                    // StartPrevious is clamped to 1: start 21 with 10 per page gives 11, while
                    // start 5 gives -5 and becomes 1. StartNext is start plus page size, so start
                    // 5 gives 15.
                    if (this.Start - this.ShowPerPage >= 1){
                        this.StartPrevious = this.Start - this.ShowPerPage;
                    }else{
                        this.StartPrevious = 1;
                    }

                    this.StartNext = this.Start + this.ShowPerPage;
                }
                else
                {
                    SetToDefault();
                }
            }
            catch (Exception exception)
            {
                // Parse failures, whether bad format or overflow, are logged and rethrown as a
                // plain Exception whose message carries the localized label and the original
                // message.
                Logger.Warn(this, exception, "Exception while setting grid pagination, start: [{0}], show per page;_[{1}]. Using defaults instead.", start, showPerPage);
                SetToDefault();
                throw new Exception(GridPaginationLabels.InvalidGridPagingParameters.ToString() +": " + exception.Message);
            }
        }
        
        public int Start {get;set;}
        public int ShowPerPage { get; set; }

        public int StartNext { get; set; }
        public int StartPrevious { get; set; }

	    public void RecalculateNextPage(int countIteminLeftForNextPage) {
		    // With nothing left to show, StartNext points back to the current start so no further
		    // page is offered.
		    if (countIteminLeftForNextPage <= 0) {
                this.StartNext = this.Start;
		    }
	    }

        private void SetToDefault()
        {
           this.Start = 1;           
           // Start 1 with 1000 rows per page makes the next page begin at 1001.
           this.StartNext = DefaultShowPerPage + 1;
           this.ShowPerPage = DefaultShowPerPage;
        }        
    }
}
