using UnityEngine;
using TMPro;

public class PopulationCounter : MonoBehaviour
{
    public TextMeshProUGUI populationLabel;
    public int population;

    /// <summary>
    /// Only refreshes the label; the population field is left as it was.
    /// </summary>
    public void UpdatePopulation(int newPopulation)
    {
        populationLabel.text = newPopulation.ToString();
    }
}
