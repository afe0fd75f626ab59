/*
 * Holds a dolphin's Saturation, Health and Mood as integers clamped to 0..10 and animates their
 * bar display toward them. SetValue and ChangeValue clamp and store values. Update moves oldValues
 * toward values at VALUE_CHANGE_SPEED units per second and keeps drawValues as 0..1 fractions for
 * RenderBars. DisableValueAnimations snaps the display to the current values.
 */
using UnityEngine;

public class DolfinStats : MonoBehaviour
{
    public const int MAX_ATTRIBUTE_VALUE = 10;
	/// <summary>
	/// 0.1, which scales a 0..10 value to the 0..1 range the bars draw.
	/// </summary>
	public const float RCP_MAX_ATTRIBUTE = 1.0f / MAX_ATTRIBUTE_VALUE;

	public const float VALUE_CHANGE_SPEED = 1.0f;

    public enum Attribute
    {
        Saturation  = 0,
        Health      = 1,
        Mood        = 2,
    }

    public UI.DolfinBars dolfinBars;

    /// <summary>
    /// The bad-stats threshold as a 0..1 fraction; it stays 0 until Start runs.
    /// </summary>
    float redValue;
    int[] values = new int [3];
    float[] oldValues = new float[3];
    float[] drawValues = new float[3];

	void Start()
    {
        Reset();

		redValue = DolfinStats.RCP_MAX_ATTRIBUTE * GameConstants.Instance.DolfinAttributeBad;
    }

    /// <summary>
    /// Starting values are Saturation 8, Health 5 and Mood 1, shown at once without animation.
    /// </summary>
    public void Reset()
    {
        values[0] = 8;
        values[1] = 5;
        values[2] = 1;

        DisableValueAnimations();
    }

    public float RenderBars(Vector2 pos)
    {
        if(null != dolfinBars)
        {
            return dolfinBars.Draw(pos, drawValues, redValue);
        }
        return 0.0f;
    }

    public Vector2 GetSize()
    {
        return (null != dolfinBars) ? dolfinBars.GetSize() : Vector2.zero;
    }

    public int NumValues { get { return values.Length; } }

    public void SetValue(Attribute index, int newValue) { SetValue((int)index, newValue); }
    public int GetValue(Attribute index) { return values[(int)index]; }

	public int ChangeValue( Attribute index, int delta ) { return ChangeValue( (int)index, delta ); }
	/// <summary>
	/// Returns the clamped result; at 9, a delta of +3 gives 10.
	/// </summary>
	private int ChangeValue( int index, int delta )
	{
		SetValue( index, values[index]+delta );
		return values[index];
	}

	public void OnChangeDay()
	{
		GameConstants gc = GameConstants.Instance;

		ChangeValue(Attribute.Saturation, gc.DolfinSaturationChange);
        ChangeValue(Attribute.Health, gc.DolfinHealthChange);
        ChangeValue(Attribute.Mood, gc.DolfinMoodChange);
	}

    public void SetValue(int index, int newValue)
    {
        newValue = Mathf.Clamp(newValue, 0, MAX_ATTRIBUTE_VALUE);

        if(newValue != values[index])
        {
            values[index] = newValue;
        }
    }

    public void DisableValueAnimations()
    {
        for(int i = 0; i < values.Length; i++)
        {
            oldValues[i] = values[i];
            drawValues[i] = RCP_MAX_ATTRIBUTE * values[i];
        }
    }

	public int GetValue(int index) { return values[index]; }
	
	/// <summary>
	/// Only saturation matters: any value above 0 allows tricks.
	/// </summary>
	public bool CanDoTricks()
	{
		if(GetValue(Attribute.Saturation) <= 0)
			return false;
		return true;
	}
	
	/// <summary>
	/// Mood is not checked; health or saturation at or below the threshold counts as bad.
	/// </summary>
	public bool HasBadStats()
	{
		GameConstants gc = GameConstants.Instance;
		if(GetValue(Attribute.Health) <= gc.DolfinAttributeBad)
			return true;
		else if(GetValue(Attribute.Saturation) <= gc.DolfinAttributeBad)
			return true;
		return false;
	}

    void Update()
    {
        for(int i = 0; i < values.Length; i++)
        {
            float diffValue = values[i] - oldValues[i];
            if(diffValue != 0.0f)
            {
                // A bar shown at 5 with a value of 8 rises by deltaTime each frame and is clamped
                // at 8, taking about 3 seconds.
                float delta = Time.deltaTime * VALUE_CHANGE_SPEED * Mathf.Sign( diffValue );
                oldValues[i] += delta;

                if(diffValue < 0.0f)
                    oldValues[i] = Mathf.Max(oldValues[i], values[i]);
                else
                    oldValues[i] = Mathf.Min(oldValues[i], values[i]);

                drawValues[i] = oldValues[i] * RCP_MAX_ATTRIBUTE;
            }
        }
    }
}
