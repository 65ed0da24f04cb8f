/*
 * On Awake, spawns one copy of the application context prefab and destroys the graphics root
 * object one second later.
 */
using DalleMex.Common;
using UnityEngine;
public class AppInitializer : MonoBehaviour
{
    public Transform Canvas;
    public ApplicationContextComponent ApplicationContextPrefab;
    public GameObject GraphicsRoot;

    private void Awake()
    {
        InstantiateAppContext();
    }
    private void InstantiateAppContext()
    {
        Instantiate(ApplicationContextPrefab);
        Destroy(GraphicsRoot, 1f);
    }
}
