// Stand-in for the GAF animation plug-in (GAF.Objects.GAFBakedObject): a named part of a clip and its state at the current frame.
using GAFInternal.Core;
using UnityEngine;

namespace GAF.Objects
{
	public class GAFBakedObject
	{
		readonly GAFBaseClip clip;
		readonly GAFPart part;

		internal GAFBakedObject(GAFBaseClip clip, GAFPart part)
		{
			this.clip = clip;
			this.part = part;
		}

		public GAFObjectState currentState
		{
			get
			{
				GAFPartKey key = clip.KeyAt(part);
				return key == null
					? new GAFObjectState { localPosition = Vector3.zero, rotation = Quaternion.identity }
					: new GAFObjectState { localPosition = new Vector3(key.position.x, key.position.y, 0f), rotation = Quaternion.Euler(0f, 0f, key.rotation) };
			}
		}
	}

	public class GAFObjectState
	{
		/// <summary>Pixels from the clip's origin, y down.</summary>
		public Vector3 localPosition;
		public Quaternion rotation;
	}
}
