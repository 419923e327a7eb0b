/*
 * Checks the loading scene: with the tap option its bar fills over a few seconds and then waits
 * for TapToContinue before opening the target scene; with notap it opens the target as soon as the
 * bar is full.
 */
using UnityEngine;
using Xunit;

public class LoadingScreenTests
{
	[Fact]
	public void LoaderFillsBarWaitsForTapThenOpensScene()
	{
		Play.Start();
		Play.Do("goto Title tap", "run 2");
		Assert.Equal("SceneLoader", Play.Scene);
		UISprite bar = GameObject.Find("LoadingBar").GetComponent<UISprite>();
		Assert.True(bar.fillAmount > 0f && bar.fillAmount < 1f);
		// The tap prompt stays absent until the bar is full.
		Assert.Null(GameObject.Find("TapToContinue"));

		Play.Do("wait 3");
		Assert.Equal(1f, bar.fillAmount);
		Assert.Equal("SceneLoader", Play.Scene);

		Play.Do("click TapToContinue", "run 2");
		Assert.Equal("Title", Play.Scene);
		Assert.False(SceneLoaderController.isLoading);
	}

	[Fact]
	public void LoaderWithoutTapOpensSceneWhenBarIsFull()
	{
		Play.Start();
		Play.Do("goto Title notap", "wait 3");
		Assert.Equal("Title", Play.Scene);
	}
}
