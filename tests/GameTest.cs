using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays a new game on the engine stand-in and reads what the game logged.
/// </summary>
public abstract class GameTest : IDisposable
{
    private readonly StringWriter m_log = new StringWriter();
    private readonly TextWriter m_console = Console.Out;

    protected GameTest()
    {
        Host.Reset();
        Console.SetOut(m_log);
    }

    public void Dispose()
    {
        Host.Reset();
        Console.SetOut(m_console);
    }

    protected string Log { get { return m_log.ToString(); } }

    protected int Count(string p_text)
    {
        return Log.Split('\n').Count(l => l.Contains(p_text));
    }

    /// <summary>
    /// The example's scenes, plus "Other" (index 3) with a main camera of its own; loads scene 0.
    /// </summary>
    protected static void Boot(params string[] p_loaderPaths)
    {
        Scenes.Register(p_loaderPaths.Length > 0 ? p_loaderPaths : Scenes.LoaderPaths);
        Host.AddScene("Other", () => new GameObject("Other Camera", typeof(Camera), typeof(SimpleTransition)).tag = "MainCamera");
        Host.LoadFirstScene();
    }

    protected static void Frames(int p_count, float p_deltaTime = 0.05f)
    {
        for (int i = 0; i < p_count; i++)
            Host.Frame(p_deltaTime);
    }

    /// <summary>
    /// Runs frames until the condition holds, at most 1000.
    /// </summary>
    protected static void Until(Func<bool> p_condition)
    {
        for (int i = 0; i < 1000 && !p_condition(); i++)
            Host.Frame(0.05f);
        Assert.True(p_condition());
    }

    /// <summary>
    /// A UI object with a T set up as a scene file would: its fields are set before it wakes.
    /// </summary>
    protected static T Create<T>(string p_name, params object[] p_fieldsAndValues) where T : Component
    {
        return Create<T>(new GameObject(p_name, typeof(RectTransform)), p_fieldsAndValues);
    }

    protected static T Create<T>(GameObject p_object, params object[] p_fieldsAndValues) where T : Component
    {
        p_object.SetActive(false);
        T component = p_object.AddComponent<T>();
        for (int i = 0; i < p_fieldsAndValues.Length; i += 2)
            Host.Set(component, (string)p_fieldsAndValues[i], p_fieldsAndValues[i + 1]);
        p_object.SetActive(true);
        return component;
    }

    protected static T Get<T>(string p_name)
    {
        return GameObject.Find(p_name).GetComponent<T>();
    }
}
