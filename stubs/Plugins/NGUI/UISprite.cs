// Stand-in for NGUI's UISprite: a widget showing a named sprite of an atlas (the name is kept).
public class UISprite : UIBasicSprite
{
	private string m_spriteName;

	public string spriteName
	{
		get { return m_spriteName; }
		set { m_spriteName = value; }
	}
}
