/*
 * Waits half a second in a coroutine, then begins loading the named level asynchronously.
 */
using System.Collections;
using UnityEngine;

public class ResolutionSetting : MonoBehaviour
{
    private void Awake()
    {
    }

    // Use this for initialization
    private void Start()
    {
    }

    private IEnumerator loadLevel(string levelname)
    {
        yield return new WaitForSeconds(0.5f);
        // The coroutine ends here without waiting for the level load to finish.
        Application.LoadLevelAsync(levelname);
    }
}
