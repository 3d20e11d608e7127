// Stand-in for the Daikon Forge GUI controls: names, texts, sprites and mouse events, nothing drawn.
using System.Linq;
using UnityEngine;

public delegate void MouseEventHandler (dfControl control, dfMouseEventArgs args);

public class dfMouseEventArgs { }

public class dfControl : MonoBehaviour
{
	public event MouseEventHandler Click, MouseDown, MouseUp;
	public float Opacity = 1;
	public int zindex;
	public dfControl Find (string name) { return transform.All ().Skip (1).Select (t => t.GetComponent<dfControl> ()).FirstOrDefault (c => c != null && c.name == name); }
	public T Find<T> (string name) where T : dfControl { return (T)Find (name); }
	public void OnMouseDown () { Raise (MouseDown); }
	public void OnMouseUp () { Raise (MouseUp); }
	public void OnClick () { Raise (Click); }
	void Raise (MouseEventHandler handler) { if (handler != null) handler (this, new dfMouseEventArgs ()); }
}

public class dfPanel : dfControl { public string BackgroundSprite; public Color32 BackgroundColor; }
public class dfLabel : dfControl { public string Text; public Color32 Color; }
