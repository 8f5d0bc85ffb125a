/*
 * Shows an outline hint sprite for a target, chosen by the target's hint size and whether its
 * outline is available. Awake caches the renderer, SetTarget stores the target and refreshes, and
 * UpdateSprite can be called again when availability changes.
 */
using UnityEngine;
using Game.Services;

namespace Game.Classes
{
	public class OutlineHintEntity : Entity
	{
		public IOutlineHintable target = null;
		public Sprite smallNormal;
		public Sprite smallUnavailable;

		public Sprite mediumNormal;
		public Sprite mediumUnavailable;

		public Sprite bigNormal;
		public Sprite bigUnavailable;

		public SpriteRenderer spriteRenderer;

		public override void Awake()
		{
			base.Awake();
			spriteRenderer = GetComponent<SpriteRenderer>();
		}

		public void SetTarget(IOutlineHintable target)
		{
			this.target = target;
			UpdateSprite();
		}

		public void UpdateSprite()
		{
			// target must be set first; a hint type outside the three cases leaves the sprite
			// unchanged.
			switch (target.GetHintType())
			{
				case eHintType.SMALL:
					spriteRenderer.sprite = target.IsOutlineAvailable() ? smallNormal : smallUnavailable;
					break;
				case eHintType.MEDIUM:
					spriteRenderer.sprite = target.IsOutlineAvailable() ? mediumNormal : mediumUnavailable;
					break;
				case eHintType.BIG:
					spriteRenderer.sprite = target.IsOutlineAvailable() ? bigNormal : bigUnavailable;
					break;
			}
		}
	}
}
