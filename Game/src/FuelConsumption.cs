/*
 * Simulates a fuel tank and its gauge. SetRelativeSpeed sets the drain rate, Update takes rate
 * times frame time from the tank down to zero, and OnGUI draws a dial whose needle angle maps the
 * remaining fraction onto the range From to To in degrees. OnBoatInit must run first to fill the
 * tank and zero the rate.
 */
using UnityEngine;

public class FuelConsumption : MonoBehaviour {
    public UnityEngine.Texture2D background;
    public Vector2 indicatorOffset;
    public UnityEngine.Texture2D indicator;

    public float indicatorDirOffset;

    public float Quantity = 100.0f;
    public float ConsumptionRate = 1.0f;
    public float NearEmptyValue = 10.0f;
    public float From = -30.0f;
    public float To = 30f;

    private float currentRate;
    private float currentQuantity;

    public void OnBoatInit() {
        currentRate = 0;
        currentQuantity = Quantity;
    }

// Update is called once per frame
    void Update () {
        float amount = currentRate * Time.deltaTime;
        // Clamps at exactly zero instead of going negative, so IsEmpty, which compares with 0, can
        // become true.
        if (currentQuantity > amount) {
            currentQuantity -= amount;
        } else {
            currentQuantity = 0;
        }
    }

    public void SetRelativeSpeed(float speed) {
        currentRate = ConsumptionRate*speed;
    }

    public bool IsEmpty {
        get { return 0 == currentQuantity; }
    }

    public bool IsNearEmpty {
        get { return currentQuantity <= NearEmptyValue; }
    }

    void OnGUI() {
        // Simulation der Kraftstoffanzeige
        float f = currentQuantity/Quantity;

        Rect bg = new Rect(0, 0, background.width, background.height);
        bg.y = Screen.height - bg.height;
        GUI.DrawTexture(bg, background);

        Matrix4x4 save = GUI.matrix;

        // Example: with From -30 and To 30, a half-full tank gives -30 + 0.5 × 60 = 0 degrees, and
        // a full tank gives 30.
        float angle = From + f*(To-From);

        Rect indicatorRect = new Rect(0, 0, indicator.width, indicator.height);
        Vector2 pivot = bg.center;
        pivot += indicatorOffset;

        indicatorRect.x = pivot.x - 0.5f*indicatorRect.width;
        indicatorRect.y = pivot.y - 0.5f*indicatorRect.height + indicatorDirOffset;

        GUIUtility.RotateAroundPivot(angle, pivot);
        GUI.DrawTexture(indicatorRect,indicator);

        GUI.matrix = save;
    }
}
