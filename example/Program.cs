using System.Threading;
using Framework;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: does Unity's part. It registers the build scenes, loads scene 0 and runs frames paced
/// at Application.targetFrameRate until the next scene is loaded or a prompt is shown. Arguments, if
/// any, replace the paths that the Start scene's loaders preload.
/// </summary>
public static class Program
{
    public static void Main(string[] p_args)
    {
        Scenes.Register(p_args.Length > 0 ? p_args : Scenes.LoaderPaths);
        Host.LoadFirstScene();
        for (int frame = 0; frame < 60 * Application.targetFrameRate && !Ended(); frame++)
        {
            Thread.Sleep(1000 / Application.targetFrameRate);
            Host.Frame(1f / Application.targetFrameRate);
        }
    }

    private static bool Ended()
    {
        SceneLoader sceneLoader = GM.Get<SceneLoader>();
        return (sceneLoader.CurrentScene == "Next" && !sceneLoader.IsLoading) || GM.Get<GenericPopupController>().IsPromptDisplayed();
    }
}
