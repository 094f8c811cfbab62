/// <summary>
/// Something TouchController can send touch events to; BaseTouchReceiver is the implementation that
/// registers itself.
/// </summary>
public interface ITouchable
{
}
