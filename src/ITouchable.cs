/// <summary>
/// Something TouchController can send touch events to; BaseTouchReceiver is the implementation that
/// registers itself.
/// </summary>
public interface ITouchable
{
	bool CanReceiveTouch { get; set; }

	void OnTouchBegin(TouchData touch);
	void OnTouchEnd(TouchData touch);
	void OnTouchCancelled(TouchData touch);
	void OnTouchMove(TouchData touch);
	void OnTouchStationary(TouchData touch);
	void OnTouchMoveOutside(TouchData touch);
	void OnTouchDisabled();
	void OnTouchEnabled();
}
