/*
 * Persistent controller that loads client data and starts the audio and resource managers at
 * startup. It then switches to the Battle scene behind a loading animation. Objects registered
 * through AddDestroyTarget are destroyed once that scene finishes loading, and player data is
 * saved when the application quits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class K_Controller : MonoBehaviour
{

    public static K_Controller instance;
    public Animator loadingSceneAnim;

    private ArrayList destroyAL = new ArrayList();
    void Awake()
    {
        // A newly awoken controller replaces any existing one and destroys the old object.
        if (instance != null) { Destroy(instance.gameObject); }
        instance = this;

        this.destroyAL.Clear();

        Application.targetFrameRate = 40;

        K_ClientData.instance.Load();
        K_AudioManager.Initial();
        K_LoginAudioManager.Initial();
        K_ResourcesManager.Initial();
        DontDestroyOnLoad(this);
    }

    public void LoadingScene()
    {
        this.loadingSceneAnim.gameObject.SetActive(true);
        StartCoroutine(IE_LoadingScene());
    }

    public void AddDestroyTarget(GameObject target)
    {
        this.destroyAL.Add(target);
    }
    public IEnumerator IE_LoadingScene()
    {
        this.loadingSceneAnim.Play("Open");
        // Gives the Open animation a second before loading starts.
        yield return new WaitForSeconds(1f);
        AsyncOperation async = SceneManager.LoadSceneAsync("Battle");
        while (!async.isDone)
        {
            yield return null;
        }

        foreach (GameObject gameObject in this.destroyAL)
        {
            Destroy(gameObject);
        }

        // Close plays only after the scene is ready, then the overlay hides one second later.
        this.loadingSceneAnim.Play("Close");
        yield return new WaitForSeconds(1f);
        this.loadingSceneAnim.gameObject.SetActive(false);
    }

    void OnApplicationQuit()
    {
        K_ClientData.instance.SavePlayerData();
    }
}
