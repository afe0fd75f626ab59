/*
 * Holds banner data for the news list. BannerTexture is an image record with its name, date and
 * source, and BannerInfo describes one app's banner, whose Update clears the texture, marks the
 * banner new and derives its draw rect from the position.
 */
using UnityEngine;

namespace News
{
	public class BannerTexture
	{
		public int date;
		public string picName;
		public Texture2D texture;
		public BannerSource source;
		public bool used;

		public BannerTexture(int _date, string _picName, BannerSource _source) {
			date = _date;
			picName = _picName;
			source = _source;
			used = true;
		}
	}

	public class BannerInfo
	{
		public string langid;
		public string appid;
		public int date;
		public string picName;
		public int position;
		public Rect rect;
		public BannerTexture texture;
		public BannerSource source;
		public bool isNew;
		public bool available;


		public BannerInfo (string _langid, string _appid, int _date, string _picName, int _position, BannerSource _source) {
			langid = _langid;
			appid = _appid;
			Update(_date, _picName, _position, _source);
			isNew = false;
		}

		public void Update (int _date, string _picName, int _position, BannerSource _source) {
			texture = null;
			position = _position;
			picName = _picName;
			source = _source;
			date = _date;
			isNew = true;
			if (position == 0) { // Standardbanner (768 x 256 px in Originalgroesse)
				rect = new Rect(0, 0, 768, 256);
			} 
			else { // Bannerliste (1024 x 1024 in entsprechender Teilung)
				// Positions above 0 pick 256-pixel strips of a 1024 x 1024 sheet. Position 3
				// shifts the sheet up by 512, so its third strip lands in the 256-high banner
				// area.
				rect = new Rect(0, - 256 * (_position - 1), 1024, 1024);
			}
		}
	}
}
