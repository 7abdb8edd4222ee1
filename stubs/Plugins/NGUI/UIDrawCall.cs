// Stand-in for NGUI's UIDrawCall: the batch a widget is drawn in. Nothing is drawn here,
// so a widget never gets one; the render queue is kept as state.
public class UIDrawCall
{
	public int renderQueue = 3000;
}
