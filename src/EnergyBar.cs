using UnityEngine;

/// <summary>
/// Shared world energy; creatures give energy back when they die and the bar eases toward the new
/// level.
/// </summary>
public class EnergyBar : MonoBehaviour
{
	// the energy bar of our app.  each tile determines how much energy it will release, and then the bar receives it.
	public RectTransform rect;
	public float speed;
	public float maxEnergy; // max energy should be alot
    public float temperatureEnergyUsePerUnit = .1f;
    public float moistureEnergyUsePerUnit = .1f;
	public float energy;

	private Vector3 targetScale;

    public Animator animator;

	void Start ()
	{
		energy = maxEnergy;
        targetScale = rect.localScale;
	}

    public void UpdateEnergy(float delta) {
		// Capped at maxEnergy with no lower bound, so a negative delta could drive the bar below
		// zero.
		energy = Mathf.Min(energy + delta, maxEnergy);
		targetScale.y = energy / maxEnergy;
	}
	
	void Update ()
	{
        // The fading animation plays while the bar is shrinking.
        if(targetScale.y < rect.localScale.y)
        {
            animator.SetBool("Fading", true);
        }
        else
        {
            animator.SetBool("Fading", false);
        }
        // Unscaled time keeps the bar moving even when the game's time scale is zero.
        rect.localScale = Vector3.MoveTowards(rect.localScale, targetScale, speed * Time.unscaledDeltaTime);
	}
}
