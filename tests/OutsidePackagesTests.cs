using UnityEngine;
using Xunit;

// The game's scripts that run on the outside packages' stand-ins (NGUI, HOTween, the painter).
public class OutsidePackagesTests
{
	[Fact]
	public void PoppedBubbleGrowsWaitsAndShrinksAway()
	{
		Host.Reset();
		var go = new GameObject("bubble");
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		var bob = go.AddComponent<BobShow>();
		bob.icons = new Texture[] { new Texture2D(1, 1) { name = "fire" } };
		// The bubble is hidden as soon as its component is added, before any ShowBob call.
		Assert.False(go.activeSelf);

		// Timeline traced below: it grows for 0.5 s to exactly 0.6 scale, is still shown at 1.9 s,
		// and by 2.3 s is inactive with zero scale.
		bob.ShowBob(0);
		Assert.Equal("fire", go.renderer.material.mainTexture.name);
		Host.Run(0.2f);
		Assert.True(go.transform.localScale.x > 0f);
		Host.Run(0.3f);
		Assert.True(go.transform.localScale == Vector3.one * 0.6f);
		Host.Run(1.4f);
		Assert.True(go.activeSelf);
		Host.Run(0.4f);
		Assert.False(go.activeSelf);
		Assert.True(go.transform.localScale == Vector3.zero);
	}

	[Fact]
	public void CameraShakeJoltsAndReturns()
	{
		Host.Reset();
		var cam = new GameObject("Main Camera");
		cam.transform.position = new Vector3(1f, 2f, 3f);
		cam.AddComponent<ShakeCamera>().ShakeIt();

		// One frame of shake moves the camera, and within 0.1 s it is back at exactly its starting
		// point.
		Host.Frame();
		Assert.True(cam.transform.position != new Vector3(1f, 2f, 3f));
		Host.Run(0.1f);
		Assert.True(cam.transform.position == new Vector3(1f, 2f, 3f));
	}

	[Fact]
	public void SlashStartsAtFourAndStretches()
	{
		Host.Reset();
		var go = new GameObject("slash");
		go.AddComponent<Slash>();
		// The slash starts at scale 4 once added; after 0.5 s its x has stretched by at least 80
		// while y ends at 5.
		Assert.True(go.transform.localScale == Vector3.one * 4f);

		Host.Run(0.5f);
		Assert.True(go.transform.localScale.x >= 4f + 80f);
		Assert.Equal(5f, go.transform.localScale.y, 3);
	}

	[Fact]
	public void SpecialAttackBannerTweensInAndSnapsBack()
	{
		Host.Reset();
		var go = new GameObject("banner");
		go.SetActive(false);
		go.AddComponent<SPATK_TexFx>();

		// Enabling tweens it to (0.8, 0.5, 0) within 0.5 s; disabling snaps it straight back to y
		// = -1 with no frame run.
		go.SetActive(true);
		Host.Run(0.5f);
		Assert.True(go.transform.position == new Vector3(0.8f, 0.5f, 0f));
		go.SetActive(false);
		Assert.True(go.transform.position == new Vector3(0.8f, -1f, 0f));
	}

	[Fact]
	public void ToastShowsItsTextAndLaysOutTheGrid()
	{
		Host.Reset();
		var root = new GameObject("notify");
		var grid = new GameObject("grid").AddComponent<UIGrid>();
		grid.transform.parent = root.transform;
		grid.arrangement = UIGrid.Arrangement.Vertical;
		grid.cellHeight = 40f;
		var labels = new UILabel[3];
		for(int i = 0; i < labels.Length; i++)
		{
			var item = new GameObject("label" + i);
			item.transform.parent = grid.transform;
			labels[i] = item.AddComponent<UILabel>();
			var fade = item.AddComponent<TweenColor>();
			fade.to = Color.clear;
			fade.duration = 2f;
			fade.eventReceiver = root;
			fade.callWhenFinished = "CloseMe";
			// Each label and its fade start disabled; the fade's finish message CloseMe goes to
			// the root, where NGUINotify sits.
			fade.enabled = false;
			item.SetActive(false);
		}
		var notify = root.AddComponent<NGUINotify>();
		notify.grid = grid;
		notify.labels = labels;

		NGUINotify.instance.AddNotify("Heal");
		NGUINotify.instance.AddNotify("Shield");
		// The second notice fills the second label, which the vertical grid places one cellHeight
		// (40) below the first.
		Assert.Equal("Shield", labels[1].text);
		Assert.True(labels[1].gameObject.activeSelf);
		Assert.True(labels[1].transform.localPosition == new Vector3(0f, -40f, 0f));
		// 2.1 s outlasts the 2 s fade, so the first label has been closed and its colour set back
		// to white.
		Host.Run(2.1f);
		Assert.False(labels[0].gameObject.activeSelf);
		Assert.Equal(Color.white, labels[0].color);
	}

	[Fact]
	public void PaintRequestReachesThePainter()
	{
		Host.Reset();
		var ground = new GameObject("ground");
		var painter = ground.AddComponent<TexturePaintScript>();
		var tool = ground.AddComponent<PaintGroundTool>();
		tool.brush = new GameObject("brush").AddComponent<TexturePaintInfluenceActor>();

		// One paint call records exactly one request carrying the point and the tool's own brush.
		PaintGroundTool.instance.PaintOnce(new Vector3(3f, 0f, 4f));
		Assert.Single(painter.requests);
		Assert.True(painter.requests[0].position == new Vector3(3f, 0f, 4f));
		Assert.Same(tool.brush, painter.requests[0].brush);
	}
}
