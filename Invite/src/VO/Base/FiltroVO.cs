/*
 * Paging and sorting filter that starts at the first page of ten results: MaxResultCount 10 and
 * SkipCount 0.
 */
namespace Invite.VO.Base
{
    public class FiltroVO : RequestVO
    {
        #region Properties
        public string Filter { get; set; }
        public string Sorting { get; set; }
        public int MaxResultCount { get; set; }
		public int SkipCount { get; set; }
		#endregion

		#region Builder
		public FiltroVO() : base()
		{
			MaxResultCount = 10;
			SkipCount = 0;
		}
		#endregion
	}
}
