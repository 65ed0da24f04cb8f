using UnityEngine;

/// <summary>
/// This holds no logic, only empty Unity callbacks.
/// </summary>
public class CameraControllerRotationConstraintSolver : MonoBehaviour {


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
