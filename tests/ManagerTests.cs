/*
 * Checks GM, the static registry of managers: a registered manager is moved under GM and returned
 * by Get, an unregistered type makes Get throw, and destroying GM clears the scene loader's static
 * event subscribers.
 */
using System;
using System.Reflection;
using Framework;
using UnityEngine;
using Xunit;

public class ManagerTests : GameTest
{
    /// <summary>
    /// Implements IManager but is never registered, so Get for it has nothing to find.
    /// </summary>
    private class UnregisteredManager : IManager
    {
        public void Dispose()
        {
        }
    }

    [Fact]
    public void GM_RegistersGetsAndDisposesItsManagersWhenDestroyed()
    {
        Boot();
        AudioManager extra = new GameObject("Extra Audio").AddComponent<AudioManager>();
        // After this call, Get returns the newly registered audio manager.
        GM.Register(extra, extra.transform);
        Assert.Same(GM.Instance.transform, extra.transform.parent);
        Assert.Same(extra, GM.Get<AudioManager>());

        SceneLoader.DidLoadScene += p_scene => { };
        UnityEngine.Object.Destroy(GM.Instance.gameObject);
        Frames(1);
        // An event's backing field can only be read through reflection from outside; null means
        // destroying GM cleared every DidLoadScene subscriber.
        Assert.Null(typeof(SceneLoader).GetField("DidLoadScene", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
    }

    [Fact]
    public void Get_ThrowsForATypeNotRegistered()
    {
        Assert.Throws<Exception>(() => GM.Get<UnregisteredManager>());
    }
}
