/*
 * Fades in a splash logo while the Menu scene loads in the background, activating Menu only after
 * the load is ready and the fade's completion callback has set the shared flag, then unloading
 * Splash.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToMainScene : MonoBehaviour
{
    [SerializeField] private UnityEngine.UI.Image _logo;
    private bool _splashAnimCompleted = false;

    private void Start()
    {
        StartCoroutine(LoadSceneRoutine());
    }

    private IEnumerator LoadSceneRoutine()
    {
        yield return new WaitForSeconds(0.2f);

        AnimateSplashLogo();

        AsyncOperation sceneLoadOperation = SceneManager.LoadSceneAsync("Menu");
        sceneLoadOperation.allowSceneActivation = false;

        // With activation held back, Unity stops progress at 0.9, so this waits for both that and
        // the two-second fade.
        while (sceneLoadOperation.progress < 0.9f || !_splashAnimCompleted)
        {
            yield return null;
        }

        sceneLoadOperation.allowSceneActivation = true;
        
        yield return SceneManager.UnloadSceneAsync("Splash");
    }

    void AnimateSplashLogo()
    {
        _splashAnimCompleted = false;

        const float SPLASH_ANIM_DURATION = 2f;
        _logo.rectTransform.LeanAlpha(1, SPLASH_ANIM_DURATION).setEaseOutExpo().setOnComplete(OnSplashAnimationCompleted);
    }

    void OnSplashAnimationCompleted()
    {
        _splashAnimCompleted = true;
    }
}
