/*
 * Turns screen corners into world points at a chosen world depth to find the visible world area,
 * for on-screen tests and the vertical extent at depth 0.
 */
using UnityEngine;

public class CameraManager : SingletonBehaviour<CameraManager>
{
    public Camera MainCamera => Camera.main;

    public float MinY => ScreenToWorldPoint(0f, 0f, 0f).y;

    public float MaxY => ScreenToWorldPoint(0f, Screen.height, 0f).y;

    public bool IsOnScreen(Vector3 position, float horizontalMargin, float verticalMargin)
    {
        Vector3 min = ScreenToWorldPoint(0f, 0f, position.z);
        Vector3 max = ScreenToWorldPoint(Screen.width, Screen.height, position.z);
        // Margins widen the visible area, so a point just off screen still counts as on screen.
        return position.x > min.x - horizontalMargin && position.x < max.x + horizontalMargin
            && position.y > min.y - verticalMargin && position.y < max.y + verticalMargin;
    }

    Vector3 ScreenToWorldPoint(float x, float y, float worldZ)
    {
        // ScreenToWorldPoint takes distance from the camera as z. Subtracting the camera's z gives
        // that distance when the camera looks straight along world +z.
        return MainCamera.ScreenToWorldPoint(new Vector3(x, y, worldZ - MainCamera.transform.position.z));
    }
}
