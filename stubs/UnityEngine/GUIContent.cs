// Stand-in for UnityEngine's GUIContent (text and image of a GUI control).
namespace UnityEngine
{
	public class GUIContent
	{
		public static GUIContent none = new GUIContent("");

		private string m_Text = string.Empty;
		private Texture m_Image;

		public GUIContent()
		{
		}

		public GUIContent(string text)
		{
			m_Text = text;
		}

		public GUIContent(Texture image)
		{
			m_Image = image;
		}

		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}

		public Texture image
		{
			get { return m_Image; }
			set { m_Image = value; }
		}
	}
}
