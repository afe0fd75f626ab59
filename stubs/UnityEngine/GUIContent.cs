// Stand-in for UnityEngine's GUIContent (text, image and tooltip of a GUI control).
namespace UnityEngine
{
	public class GUIContent
	{
		public static GUIContent none = new GUIContent("");

		private string m_Text = string.Empty;
		private Texture m_Image;
		private string m_Tooltip = string.Empty;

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

		public GUIContent(string text, Texture image)
		{
			m_Text = text;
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

		public string tooltip
		{
			get { return m_Tooltip; }
			set { m_Tooltip = value; }
		}
	}
}
