// Stand-in for the glow camera image effect (GlowEffect.GlowEffect): no image is drawn; the component only holds its enabled state.
namespace GlowEffect
{
	public class GlowEffect : UnityEngine.MonoBehaviour
	{
	}
}
