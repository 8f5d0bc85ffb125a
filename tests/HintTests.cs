/*
 * Checks that OutlineHintEntity chooses its sprite from the target's size class and outline
 * availability. SetTarget is called once, and UpdateSprite is called after each later change to
 * the target. Each sprite is a separate object, so Assert.Same can tell them apart.
 */
using UnityEngine;
using Xunit;

using Game;
using Game.Classes;

public class HintTests
{
	[Fact]
	public void SetTarget_ShowsTheSpriteForTheTargetsSizeAndOutline()
	{
		GameObject hintObject = new GameObject("Hint");
		hintObject.AddComponent<SpriteRenderer>();
		OutlineHintEntity hint = hintObject.AddComponent<OutlineHintEntity>();
		hint.smallNormal = new Sprite();
		hint.smallUnavailable = new Sprite();
		hint.mediumNormal = new Sprite();
		hint.mediumUnavailable = new Sprite();
		hint.bigNormal = new Sprite();
		hint.bigUnavailable = new Sprite();
		MapEntity chest = new GameObject("Chest").AddComponent<MapEntity>();

		chest.hintType = eHintType.SMALL;
		hint.SetTarget(chest);
		Assert.Same(hint.smallNormal, hint.spriteRenderer.sprite);
		// The test changes the target's fields directly and then calls UpdateSprite to read them
		// again. It walks small normal, small unavailable, medium unavailable and big normal.
		chest.outlineAvailable = false;
		hint.UpdateSprite();
		Assert.Same(hint.smallUnavailable, hint.spriteRenderer.sprite);
		chest.hintType = eHintType.MEDIUM;
		hint.UpdateSprite();
		Assert.Same(hint.mediumUnavailable, hint.spriteRenderer.sprite);
		chest.hintType = eHintType.BIG;
		chest.outlineAvailable = true;
		hint.UpdateSprite();
		Assert.Same(hint.bigNormal, hint.spriteRenderer.sprite);
	}
}
