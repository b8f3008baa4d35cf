using UnityEngine;
using TMPro;

public class PopulationCounter : MonoBehaviour
{
    public TextMeshProUGUI populationLabel;
    public int population;

    /// <summary>
    /// Keeps the population for the achievements and shows it on the label.
    /// </summary>
    public void UpdatePopulation(int newPopulation)
    {
        population = newPopulation;
        populationLabel.text = newPopulation.ToString();
    }
}
