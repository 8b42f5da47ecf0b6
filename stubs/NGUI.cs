// Stand-in for the NGUI widgets the game uses (UIWidget, UILabel, UI2DSprite, UISlider, UIButton): state only, no drawing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UI2DSprite : UIWidget
{
	public float fillAmount = 1f;
}

public class UISlider : MonoBehaviour
{
	public float value;
}

public class UIButton : MonoBehaviour
{
}
