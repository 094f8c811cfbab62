using UnityEngine;

// This is needed because by default, if Unity come across a texture bigger than 2048 (which it will if you use the 2048x2048 textures on certain phones
// cause it converts PNGs to the platform internal format) it (silently) downsizes the texture level. Which makes it too small at the higher resolutions.
// Instead, we load the two asset bundle textures in ourselves
[ExecuteInEditMode]
public class TextureBytesLoader : MonoBehaviour
{
  public TextAsset hdImageAsset;
  public TextAsset sdImageAsset;
  private Texture2D texture;

  /// <summary>
  /// Picks the HD bytes only on the "2x" platform when the device can hold textures above 2048, so
  /// the large image is never silently downsized.
  /// </summary>
  private void Awake()
  {
    // The 2x2 size is replaced by LoadImage with the decoded image's own dimensions.
    texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
    texture.LoadImage(tk2dSystem.CurrentPlatform.Equals("2x") && NativeBridge.DeviceMaximumTextureSize() > 2048 ? hdImageAsset.bytes : sdImageAsset.bytes);
    GetComponent<Renderer>().sharedMaterial.mainTexture = texture;   // sharedMaterial otherwise editor will dirty the scene. On device, meh
  }

  private void OnDestroy()
  {
    Renderer ren = GetComponent<Renderer>();
    if(ren != null)
    {
      // Clears the shared material reference so the scene does not keep pointing at the runtime
      // texture.
      ren.sharedMaterial = null;
    }
    // The runtime texture goes with the component; immediately, as edit mode allows no Destroy.
    DestroyImmediate(texture);
  }
}
