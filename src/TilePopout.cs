/*
 * Shows a details panel for one clicked tile and lets the player change that tile's temperature
 * and humidity for an energy cost. Popout stores the tile, places the panel at the tile's screen
 * position at zero scale, fills in the sprite, per-type counts, sliders and rain label, and plays
 * the biome clip. Update then grows the panel and slides it to the canvas centre, or shrinks it
 * once it is closed. The world tick calls Tick to refresh the same fields, skipping any slider the
 * player is dragging. Start must run before Popout, because it caches the child references that
 * Popout uses.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TilePopout : MonoBehaviour
{
    public float tileAnchorMoveSpeed = 10;
    public GameObject tilePopoutGameObj;
    /// <summary>
    /// Set only by Popout and OnTilePopoutClose. Update reads it to choose between growing and
    /// shrinking, and Popout ignores calls while it is true.
    /// </summary>
    public bool popoutOpen;
    public RectTransform tilePopoutRectTransform;
    public Canvas canvas;
    public GameObject animalDesireGameObject;


    private Vector2 originalPivotPoint;
    private Vector2 originalAnchorMin;
    private Vector2 originalAnchorMax;
    private Image tileBackgroundImage;
    /// <summary>
    /// Looked up on each Popout rather than in Start, so they stay null until the first Popout and
    /// Tick skips their counts until then.
    /// </summary>
    private Image plants;
    private Image herbivores;
    private Image omnivores;
    private Image carnivores;
    private Slider tempSlider;
    private Slider humidSlider;
    private GameObject rainingText;
    /// <summary>
    /// Toggled by TempSliding and HumidSliding. While a flag is set, Tick leaves that slider alone,
    /// so a refresh does not snap it back under the player's drag.
    /// </summary>
    private bool tempSliding = false;
    private bool humidSliding = false;
    public AudioSource biomeAudio;

    /// <summary>
    /// Holds the tile last passed to Popout and is kept after closing, so Tick keeps refreshing the
    /// hidden panel. The Update and Desire methods need it to be set.
    /// </summary>
    private TileInfo hitTile;

    void Start()
    {
        // The panel starts hidden, and Update still eases its scale toward zero while it is
        // closed.
        if (tilePopoutGameObj.activeSelf)
        {
            tilePopoutGameObj.SetActive(false);
        }

        // Each reference is filled from the panel's children by exact name, only when it has not
        // already been assigned.
        if (tilePopoutRectTransform == null)
        {
            tilePopoutRectTransform = tilePopoutGameObj.GetComponent<RectTransform>();   
        }

        if (tileBackgroundImage == null)
        {
            tileBackgroundImage = tilePopoutGameObj.transform.Find("TileImage").GetComponent<Image>();
        }

        if(tempSlider == null)
        {
            tempSlider = tilePopoutGameObj.transform.Find("TemperatureSlider").GetComponent<Slider>();
        }

        if (humidSlider == null)
        {
            humidSlider = tilePopoutGameObj.transform.Find("HumiditySlider").GetComponent<Slider>();
        }

        if(rainingText == null)
        {
            rainingText = tilePopoutGameObj.transform.Find("RainingText").gameObject;
        }

        popoutOpen = false;
        originalPivotPoint = tilePopoutRectTransform.pivot;
        originalAnchorMin = tilePopoutRectTransform.anchorMin;
        originalAnchorMax = tilePopoutRectTransform.anchorMax;
    }

    void Update()
    {
        if (popoutOpen)
        {
            // Unscaled time keeps the animation speed independent of Time.timeScale. At 60 fps a
            // factor of dt*10 closes about a sixth of the remaining gap each frame.
            tilePopoutRectTransform.localScale = Vector3.Lerp(tilePopoutRectTransform.localScale, new Vector3(1, 1, 1), Time.unscaledDeltaTime * 10f);
            // Moves toward the canvas centre at tileAnchorMoveSpeed, also on unscaled time.
            tilePopoutRectTransform.anchoredPosition = Vector3.Lerp(tilePopoutRectTransform.anchoredPosition, new Vector3(canvas.GetComponent<RectTransform>().rect.width / 2, canvas.GetComponent<RectTransform>().rect.height / 2, 0f), Time.unscaledDeltaTime * tileAnchorMoveSpeed);
        }
        else
        {
            tilePopoutRectTransform.localScale = Vector3.Lerp(tilePopoutRectTransform.localScale, new Vector3(0, 0, 0), Time.unscaledDeltaTime * 10f);
        }
    }

    public void Popout(Vector3 hitPos, TileInfo hitTile)
    {
        // Calls made while the panel is open are ignored, so OnTilePopoutClose must run before
        // another tile can be shown.
        if (!popoutOpen)
        {
            this.hitTile = hitTile;


            RectTransform rect = tilePopoutGameObj.GetComponent<RectTransform>();
            // Starts the panel at the clicked tile's screen position, from where Update moves it
            // toward the centre.
            rect.anchoredPosition = Camera.main.WorldToScreenPoint(hitPos);
            rect.localScale = new Vector2(0, 0);

            //Set the appropriate info
            //First, get the references
            tileBackgroundImage.sprite = hitTile.specificTile.sprite;
            // These four children are found here on every open, and that is what first lets Tick
            // refresh the counts.
            plants = tilePopoutGameObj.transform.Find("Plants").GetComponent<Image>();
            herbivores = tilePopoutGameObj.transform.Find("Herbivores").GetComponent<Image>();
            omnivores = tilePopoutGameObj.transform.Find("Omnivores").GetComponent<Image>();
            carnivores = tilePopoutGameObj.transform.Find("Carnivores").GetComponent<Image>();

            //Then, set animal counts
            plants.transform.Find("Plants Count").GetComponent<TextMeshProUGUI>().text = "x " + hitTile.GetAnimalTypeCount(AnimalType.PLANT);
            herbivores.transform.Find("Herbivores Count").GetComponent<TextMeshProUGUI>().text = "x " + hitTile.GetAnimalTypeCount(AnimalType.HERBIVORE);
            omnivores.transform.Find("Omnivores Count").GetComponent<TextMeshProUGUI>().text = "x " + hitTile.GetAnimalTypeCount(AnimalType.OMNIVORE);
            carnivores.transform.Find("Carnivores Count").GetComponent<TextMeshProUGUI>().text = "x " + hitTile.GetAnimalTypeCount(AnimalType.CARNIVORE);

            //Then, set temp and humid
            tempSlider.value = hitTile.currentTemperature / WorldGenerator.data.maxTemp;
            humidSlider.value = hitTile.currentMoisture / WorldGenerator.data.maxHumidity;

            if(hitTile.isRaining)
            {
                rainingText.SetActive(true);
            }
            else
            {
                rainingText.SetActive(false);
            }

            // Each open swaps in the tile's biome clip and restarts it.
            biomeAudio.clip = hitTile.specificTile.biomeClip;
            biomeAudio.Play();

            // Activation and the open flag come last, after every field is filled.
            tilePopoutGameObj.SetActive(true);
            popoutOpen = true;
        }
    }

    public void OnTilePopoutClose()
    {

        // Hides the panel at once and clears the flag so Popout accepts the next tile. The stored
        // tile is kept.
        tilePopoutGameObj.SetActive(false);
        popoutOpen = false;
    }

    /// <summary>
    /// Refreshes the panel from the stored tile on every world tick, whether or not the panel is
    /// open. Before the first Popout the tile is null and nothing happens.
    /// </summary>
    public void Tick(float time)
    {
        if(hitTile != null)
        {
            //First, get the references
            if (tileBackgroundImage != null && hitTile.specificTile != null)
            {
                tileBackgroundImage.sprite = hitTile.specificTile.sprite;
            }
            if(plants != null)
            {
                plants.transform.Find("Plants Count").GetComponent<TextMeshProUGUI>().text = "x " + hitTile.GetAnimalTypeCount(AnimalType.PLANT);
            }
            if(herbivores != null)
            {
                herbivores.transform.Find("Herbivores Count").GetComponent<TextMeshProUGUI>().text = "x " + hitTile.GetAnimalTypeCount(AnimalType.HERBIVORE);
            }
            if(omnivores != null)
            {
                omnivores.transform.Find("Omnivores Count").GetComponent<TextMeshProUGUI>().text = "x " + hitTile.GetAnimalTypeCount(AnimalType.OMNIVORE);
            }
            if(carnivores != null)
            {
                carnivores.transform.Find("Carnivores Count").GetComponent<TextMeshProUGUI>().text = "x " + hitTile.GetAnimalTypeCount(AnimalType.CARNIVORE);
            }
            //Then, set temp and humid
            if (tempSlider != null && !tempSliding)
            {
                tempSlider.value = hitTile.currentTemperature / WorldGenerator.data.maxTemp;
            }
            if (humidSlider != null && !humidSliding)
            {
                humidSlider.value = hitTile.currentMoisture / WorldGenerator.data.maxHumidity;
            }
            if (rainingText != null)
            {
                if (hitTile.isRaining)
                {
                    rainingText.SetActive(true);
                }
                else
                {
                    rainingText.SetActive(false);
                }
            }
        }

    }

    /// <summary>
    /// Converts the slider fraction back to a temperature and charges energy for the size of the
    /// change in either direction: moving from 10 to 25 at 2 energy per unit costs 30. If energy
    /// falls short, the tile is unchanged, and the slider shows its new position until the next
    /// Tick with no drag resets it.
    /// </summary>
    public void UpdateTemperature()
    {
        float oldValue = hitTile.currentTemperature;
        float newValue = tempSlider.value * WorldGenerator.data.maxTemp;

        float energyRequired = Mathf.Abs(oldValue - newValue) * World.data.energyBar.temperatureEnergyUsePerUnit;

        if(World.data.energy >= energyRequired)
        {
            hitTile.currentTemperature = newValue;

            //Reduce the energy
            World.data.energyBar.UpdateEnergy(-energyRequired);
        }
    }

    /// <summary>
    /// Same rule as UpdateTemperature, using humidity and the moisture cost per unit.
    /// </summary>
    public void UpdateMoisture()
    {
        float oldValue = hitTile.currentMoisture;
        float newValue = humidSlider.value * WorldGenerator.data.maxHumidity;

        float energyRequired = Mathf.Abs(oldValue - newValue) * World.data.energyBar.moistureEnergyUsePerUnit;

        if(World.data.energy >= energyRequired)
        {
            hitTile.currentMoisture = newValue;

            //Reduce the energy
            World.data.energyBar.UpdateEnergy(-energyRequired);
        }
    }

    /// <summary>
    /// Flips the drag flag, so calls must pair up at drag start and drag end. One unmatched call
    /// inverts when Tick refreshes the slider.
    /// </summary>
    public void TempSliding()
    {
        if(tempSliding)
        {
            tempSliding = false;
        }
        else
        {
            tempSliding = true;
        }
    }

    public void HumidSliding()
    {
        if (humidSliding)
        {
            humidSliding = false;
        }
        else
        {
            humidSliding = true;
        }
    }

    /// <summary>
    /// Averages desired temperature over this tile's plants, normalised to the slider range; with
    /// no plants it shows 0.
    /// </summary>
    public void PopoutPlantDesire()
    {
        // Each call finds the desire panel's children by name.
        var tileImage = animalDesireGameObject.transform.Find("TileImage").GetComponent<Image>();
        var desireSlider = animalDesireGameObject.transform.Find("TemperatureSlider").GetComponent<Slider>();

        tileImage.sprite = hitTile.specificTile.sprite;
        float temp = 0;
        foreach (Animal animal in hitTile.animals)
        {
            if (animal.animalType == AnimalType.PLANT)
            {
                temp += animal.desiredTemp;
            }
        }
        // Divides twice: the sum by the count (at least 1) for the mean, then the mean by the
        // maximum for a 0-1 value.
        desireSlider.value = temp / Mathf.Max(1, hitTile.GetAnimalTypeCount(AnimalType.PLANT)) / (WorldGenerator.data.maxTemp);

        animalDesireGameObject.SetActive(true);
    }

    /// <summary>
    /// Same averaging over herbivores: two herbivores wanting 20 and 30, with maxTemp 40, give
    /// 25/40 = 0.625.
    /// </summary>
    public void PopoutHerbDesire()
    {
        var tileImage = animalDesireGameObject.transform.Find("TileImage").GetComponent<Image>();
        var desireSlider = animalDesireGameObject.transform.Find("TemperatureSlider").GetComponent<Slider>();

        tileImage.sprite = hitTile.specificTile.sprite;
        float temp = 0;
        foreach (Animal animal in hitTile.animals)
        {
            if (animal.animalType == AnimalType.HERBIVORE)
            {
                temp += animal.desiredTemp;
            }
        }
        desireSlider.value = temp / Mathf.Max(1, hitTile.GetAnimalTypeCount(AnimalType.HERBIVORE)) / (WorldGenerator.data.maxTemp);

        animalDesireGameObject.SetActive(true);
    }

    public void PopoutOmniDesire()
    {
        var tileImage = animalDesireGameObject.transform.Find("TileImage").GetComponent<Image>();
        var desireSlider = animalDesireGameObject.transform.Find("TemperatureSlider").GetComponent<Slider>();

        tileImage.sprite = hitTile.specificTile.sprite;
        float temp = 0;
        foreach (Animal animal in hitTile.animals)
        {
            if (animal.animalType == AnimalType.OMNIVORE)
            {
                temp += animal.desiredTemp;
            }
        }
        desireSlider.value = temp / Mathf.Max(1, hitTile.GetAnimalTypeCount(AnimalType.OMNIVORE)) / (WorldGenerator.data.maxTemp);

        animalDesireGameObject.SetActive(true);
    }

    /// <summary>
    /// With no carnivores the sum is 0 and Max(1, 0) keeps the divisor at 1, so the slider shows 0.
    /// </summary>
    public void PopoutCarniDesire()
    {
        var tileImage = animalDesireGameObject.transform.Find("TileImage").GetComponent<Image>();
        var desireSlider = animalDesireGameObject.transform.Find("TemperatureSlider").GetComponent<Slider>();

        tileImage.sprite = hitTile.specificTile.sprite;
        float temp = 0;
        foreach (Animal animal in hitTile.animals)
        {
            if (animal.animalType == AnimalType.CARNIVORE)
            {
                temp += animal.desiredTemp;
            }
        }
        desireSlider.value = temp / Mathf.Max(1, hitTile.GetAnimalTypeCount(AnimalType.CARNIVORE)) / (WorldGenerator.data.maxTemp);

        animalDesireGameObject.SetActive(true);
    }

    /// <summary>
    /// Hides only the desire panel and leaves the tile panel as it is.
    /// </summary>
    public void OnDesireClose()
    {
        animalDesireGameObject.SetActive(false);
    }
}
