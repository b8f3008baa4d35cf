/*
 * Runs the simulation on a repeating coroutine. Each tick waits an interval set by the speed
 * slider, then advances the world generator, refreshes the tile popout, updates the population
 * counter and checks achievements. The static data reference, set in Awake, gives other scripts
 * access to the energy bar and energy value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class World : MonoBehaviour
{
    public float tickRate = 2f;
    public float sendTimeOnTick = 1f;
    private float _tickRate;
    public float sliderMultiplier;

    public TilePopout popout;
    public EnergyBar energyBar;
    public PopulationCounter populationCounter;
    public AchievementsChecker achievementsChecker;
    public Slider speedSlider;
    public static World data;

    private void Awake()
    {
        data = this;
        speedSlider.value = 0.5f;
        _tickRate = tickRate;
    }

    private void Start()
    {
        StartCoroutine(Tick());
    }

    IEnumerator Tick()
    {
        while(enabled)
        {
            // When the slider is at zero the loop waits a frame instead of dividing by zero.
            if (speedSlider.value == 0)
            {
                yield return null;
            }
            else
            {
                // With tickRate 2, the slider at 0.5 and multiplier 1, the wait is 4 seconds.
                yield return new WaitForSeconds((tickRate / speedSlider.value) / sliderMultiplier);


                //Progress temperature & humidity in the worldGenerator
                WorldGenerator.data.Tick(sendTimeOnTick);
                popout.Tick(sendTimeOnTick);
                populationCounter.UpdatePopulation(WorldGenerator.data.GetPopulation());

                achievementsChecker.Tick();
            }
        }
    }

    public void TimeSliderValueChanged(float newVal)
    {
        Time.timeScale = newVal + 0.01f;
    }

    public void UpdateEnergy(float amount)
    {
        energyBar.UpdateEnergy(amount);
    }

    public float energy
    {
        get
        {
            return energyBar.energy;
        }

        set
        {
            // Setting energy passes the difference to UpdateEnergy: setting 10 while holding 7
            // adds 3.
            energyBar.UpdateEnergy(value - energy);
        }
    }
}
