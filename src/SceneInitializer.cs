/*
 * When the app is not yet initialised, remembers the current scene's name and loads the Initialize
 * scene instead. Otherwise it clears that name and destroys its own GameObject.
 */
using UnityEngine;

public class SceneInitializer : MonoBehaviour
{
    public static string returnScene = null;

    private void Awake()
    {
        if( AppInitialize.isInitialize )
        {
            returnScene = null;

            Destroy( gameObject );
            return;
        }
    }

    private void Start()
    {
        returnScene = Application.loadedLevelName;
        Application.LoadLevel( "Initialize" );
    }
}
