/*
 * Jumps this object to the world point under a finger the moment it touches the screen, and
 * listens to the global finger-down event only while enabled.
 */
using UnityEngine;

public class MoveToFinger : MonoBehaviour {

    void OnEnable() {
        FingerGestures.OnFingerDown += new FingerGestures.FingerDownEventHandler(OnFingerDown);
    }
    void OnDisable() {
        FingerGestures.OnFingerDown -= new FingerGestures.FingerDownEventHandler(OnFingerDown);
    }
    void OnFingerDown(int fingerIndex, Vector2 fingerPos) {
        transform.position

            //Set the meshes position to the position 
            = GetWorldPos(fingerPos);
    }

    private Vector3 GetWorldPos(Vector2 screenPos) {
        Camera mainCamera = Camera.main;

        // The depth passed in is the object's current distance along z from the main camera, so
        // for a camera looking along z the object keeps its depth and moves only in the view
        // plane.
        return mainCamera.ScreenToWorldPoint(
            new Vector3(
                screenPos.x,
                screenPos.y,
                Mathf.Abs(transform.position.z - mainCamera.transform.position.z)));
    }
}
