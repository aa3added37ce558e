/*
 * Drives SceneLoader through real scene changes: the transition through the loading scene and its
 * events, refused loads, the breadcrumb of earlier scenes with their parameters, cached scenes
 * that pause and resume, and unloading on low memory. BootToNext waits for the boot to reach
 * "Next", so each test starts from a loader that is idle in a known scene.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SceneLoaderTests : GameTest
{
    private static SceneLoader BootToNext()
    {
        Boot();
        SceneLoader loader = GM.Get<SceneLoader>();
        // Boot ends with the loader moving to "Next", so the test waits for it to be there and
        // idle.
        Until(() => loader.CurrentScene == "Next" && !loader.IsLoading);
        return loader;
    }

    private static void Change(SceneLoader p_loader, string p_scene)
    {
        p_loader.LoadNextScene(p_scene);
        Until(() => p_loader.CurrentScene == p_scene && !p_loader.IsLoading);
    }

    private static void Back(SceneLoader p_loader, Parameters p_parameters = null)
    {
        // Going back has no fixed target here, so the helper waits only until loading has stopped.
        p_loader.LoadPreviousScene(null, p_parameters);
        Until(() => !p_loader.IsLoading);
    }

    [Fact]
    public void LoadNextScene_TransitionsThroughTheLoadingSceneWithItsEvents()
    {
        SceneLoader loader = BootToNext();
        List<string> events = new List<string>();
        SceneLoader.WillUnloadScene += p_scene => events.Add("WillUnload " + p_scene);
        SceneLoader.WillLoadScene += p_scene => events.Add("WillLoad " + p_scene);
        SceneLoader.DidUnloadScene += p_scene => events.Add("DidUnload " + p_scene);
        SceneLoader.DidLoadScene += p_scene => events.Add("DidLoad " + p_scene);
        SimpleTransition transition = Camera.main.GetComponent<SimpleTransition>();

        loader.LoadNextScene("Other", new LoadingParameters { WaitTime = 1 });
        // Two sounds are counted: one from the boot's change to "Next" and one from this call.
        Assert.Equal(2, Count("PlayOneShot changeScene"));
        Frames(6);
        Assert.Equal(0.5f, transition.Cutoff, 2);
        Frames(8);
        Assert.True(SceneManager.GetSceneByName("Loading").isLoaded);
        Frames(10);
        // None of the four events fires while the transition and the one-second wait are still
        // running.
        Assert.Empty(events);
        Until(() => !loader.IsLoading);

        Assert.Contains("Ready to load after 1 s", Log);
        // Both unload and load are announced before either happens, and then reported in the same
        // order.
        Assert.Equal(new[] { "WillUnload Next", "WillLoad Other", "DidUnload Next", "DidLoad Other" }, events);
        Assert.Equal("Other", SceneManager.GetActiveScene().name);
        Assert.Null(SceneManager.GetSceneByName("Next"));
        Assert.Null(SceneManager.GetSceneByName("Loading"));
    }

    [Fact]
    public void LoadNextScene_RefusesAnUnknownSceneAndAChangeWhileLoading()
    {
        SceneLoader loader = BootToNext();
        loader.LoadNextScene("Nowhere");
        Assert.Contains("the scene Nowhere doesn't exist", Log);
        loader.LoadNextScene("Other");
        // A second request while a load is running is refused and logged, both before and after
        // the loading scene is up.
        loader.LoadNextScene("Next");
        Assert.Equal(1, Count("Cannot load scene Next, a scene is already loading"));
        Until(() => SceneManager.GetSceneByName("Loading") != null);
        loader.LoadNextScene("Next");
        Assert.Equal(2, Count("Cannot load scene Next, a scene is already loading"));
        Until(() => !loader.IsLoading);
        Assert.Equal("Other", loader.CurrentScene);
        // The refused requests play no sound, so only the boot's change and the one accepted
        // change make sounds.
        Assert.Equal(2, Count("PlayOneShot changeScene"));
    }

    [Fact]
    public void LoadPreviousScene_GoesBackWithTheStoredParametersUntilTheBreadcrumbIsEmpty()
    {
        SceneLoader loader = BootToNext();
        Parameters nextParameters = loader.CurrentSceneParams;
        Change(loader, "Other");
        Back(loader);
        Assert.Equal("Next", loader.CurrentScene);
        // Going back gives the scene the same Parameters instance it had before.
        Assert.Same(nextParameters, loader.CurrentSceneParams);
        // "Next" was the first scene in the breadcrumb, so there is nothing left to go back to.
        loader.LoadPreviousScene();
        Assert.Contains("the breadcrum is empty", Log);
    }

    [Fact]
    public void Breadcrumb_KeepsTheLastTenScenesAndTakesNewParameters()
    {
        SceneLoader loader = BootToNext();
        // Eleven changes make more entries than the breadcrumb keeps.
        for (int i = 0; i < 11; i++)
            Change(loader, i % 2 == 0 ? "Other" : "Next");
        Parameters given = new Parameters();
        for (int i = 0; i < 10; i++)
            Back(loader, given);
        Assert.Same(given, loader.CurrentSceneParams);
        Assert.DoesNotContain("the breadcrum is empty", Log);
        loader.LoadPreviousScene();
        Assert.Contains("the breadcrum is empty", Log);
    }

    [Fact]
    public void CachedScene_IsPausedWhenLeftAndResumedWithoutReload()
    {
        SceneLoader loader = BootToNext();
        GameObject camera = GameObject.Find("Main Camera");
        loader.CacheScene("Next");
        Assert.True(loader.IsSceneCached("Next"));
        Change(loader, "Other");
        // Leaving a cached scene switches its objects off but keeps the scene loaded.
        Assert.False(camera.activeSelf);
        Assert.True(camera.scene.isLoaded);
        Assert.Contains("EventDidPauseScene Next", Log);

        Back(loader);
        Assert.True(camera.activeSelf);
        Assert.Same(camera.scene, SceneManager.GetActiveScene());
        Assert.Contains("EventDidResumeScene Next", Log);
        // Only the log after the pause is searched, so a load event from boot is not counted;
        // returning must resume the scene, not load it again.
        Assert.DoesNotContain("EventDidLoadScene Next", Log.Substring(Log.IndexOf("EventDidPauseScene Next")));
        Assert.Null(SceneManager.GetSceneByName("Other"));
    }

    [Fact]
    public void LowMemory_UnloadsTheCachedScenesButTheCurrentOne()
    {
        SceneLoader loader = BootToNext();
        loader.CacheScene("Next");
        loader.CacheScene("Other");
        Change(loader, "Other");
        Back(loader);
        // Low memory unloads the cached scene "Other" but keeps "Next", the one now showing.
        Host.RaiseLowMemory();
        Until(() => !loader.IsLoading && SceneManager.GetSceneByName("Other") == null);
        Assert.Contains("EventDidUnloadScene Other", Log);
        Assert.Equal("Next", SceneManager.GetActiveScene().name);
    }
}
