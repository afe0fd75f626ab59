/*
 * Holds one news item (language, app id, link and priority) and its banner, and tracks whether the
 * item or its banner counts as new.
 */
using News;

namespace News
{
	public class NewsEntry
	{
		public string langid, appid, link;
		public BannerInfo banner;
		public int priority;
		public bool isNew, used;

		public NewsEntry (string _langid, string _appid, string _link, int _priority)
		{
			appid = _appid;
			UpdateEntry (_langid, _link, _priority);
			// UpdateEntry marks the entry new, so a freshly built entry is reset to not new here.
			isNew = false;
		}

		public void UpdateEntry (string _langid, string _link, int _priority)
		{
			isNew = true;
			langid = _langid;
			link = _link;
			priority = _priority;
			banner = null;
		}
		
		public static int Compare (NewsEntry _a, NewsEntry _b)
		{
			if (_a.priority == _b.priority)
					return 0;
		
			// Puts higher priority first: priorities 5 and 2 give -1, so 5 sorts ahead of 2.
			return (_a.priority < _b.priority) ? 1 : -1;
		}
		
		public bool IsNew ()
		{
			return isNew || banner.isNew;
		}
		
		public void SetOld ()
		{
			isNew = false;
			banner.isNew = false;
		}
		
		public void OnShown ()
		{
			isNew = false;
			banner.isNew = false;
		}
	}
}
