/*
 * Simulates one creature, plant or animal, living on a tile. Tick drains hunger and ages it, and
 * every tick seconds runs Eat, GiveBirth and, for non-plants, Migrate. Eating only marks a random
 * prey on the same tile dead; the prey leaves during its own next Tick through IsDead, releasing
 * energy to the world's energy bar scaled by its remaining hunger. Births and moves edit the
 * tiles' animals lists directly, so those lists change while TileInfo.Tick walks them backwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

public class Animal
{
    public string animalName;
    public AnimalType animalType;

    /// <summary>
    /// Preferred temperature; death, breeding bonuses and migration all measure the tile's distance
    /// from this value.
    /// </summary>
    public float desiredTemp = 75;
    /// <summary>
    /// The animal dies when the tile is more than this far from desiredTemp; 75 and 30 allow 45 to
    /// 105 degrees.
    /// </summary>
    public float tempThreshold = 30;

    /// <summary>
    /// 100 means fully fed; it falls by time times craving each Tick, and reaching 0 kills the
    /// animal.
    /// </summary>
    public float hunger = 100;
    public List<AnimalType> prey = new List<AnimalType>();

    /// <summary>
    /// Percent chance built up over behavior rounds until a birth resets it to 0.
    /// </summary>
    public float fertilityChance;

    /// <summary>
    /// Percent chance built up across neighbors and rounds until a move resets it to 0.
    /// </summary>
    public float migrateChance;

    public float age = 0;
    public bool isAlive = true;

    public float lifespan = 100;
    public float mobility = 1;
    /// <summary>
    /// Scales both hunger drain per second and the moisture a plant draws when feeding.
    /// </summary>
    public float craving = 1;

    /// <summary>
    /// Seconds between behavior rounds; timer collects the time passed to Tick.
    /// </summary>
    public float tick = 5;

    public TileInfo currentTileInfo;

    /// <summary>
    /// Energy returned to the energy bar on death, scaled by the fraction of hunger left.
    /// </summary>
    public float energyValue = .01f;
    private float timer = 0;

    /// <summary>
    /// Fills prey with the types this animal may eat; any other type, including PLANT, gets null.
    /// </summary>
    public void SetPrey()
    {
        if (animalType == AnimalType.OMNIVORE)
        {
            prey.Add(AnimalType.CARNIVORE);
            prey.Add(AnimalType.HERBIVORE);
            prey.Add(AnimalType.PLANT);
        }
        else if (animalType == AnimalType.HERBIVORE)
        {
            prey.Add(AnimalType.PLANT);
        }
        else if (animalType == AnimalType.CARNIVORE)
        {
            prey.Add(AnimalType.HERBIVORE);
            prey.Add(AnimalType.OMNIVORE);
        }
        else
        {
            // Null rather than empty: Eat tests prey against null before picking from it.
            prey = null;
        }
    }

    /// <summary>
    /// Breeds only inside a fertile age window: plants from 10% of lifespan to its end, others from
    /// 25% to 75%, so with lifespan 100 an animal breeds at ages strictly between 25 and 75. Each
    /// round adds 15 if within 5 degrees of desiredTemp, or 5 if within 10, and 15 more if hunger
    /// is above 50, so a well-placed fed animal gains 30 points per round until a roll succeeds.
    /// </summary>
    public void GiveBirth()
    {
        float prebreed = 0;
        float menopause = 0;
        if (animalType == AnimalType.PLANT)
        {
            prebreed = lifespan * 0.1f;
            menopause = lifespan;
        }
        else
        {
            prebreed = lifespan * 0.25f;
            menopause = lifespan * 0.75f;
        }
        if (prebreed < age && age < menopause)
        {
            float deltaTemp = Mathf.Abs(currentTileInfo.currentTemperature - desiredTemp);
            if(deltaTemp <= 5)
            {
                fertilityChance += 15;
            }
            else if(deltaTemp <= 10)
            {
                fertilityChance += 5;
            }
            if(hunger > 50)
            {
                fertilityChance += 15;
            }
            if (fertilityChance > Random.Range(0f, 100f))
            {
                // The newborn gets the class defaults (age 0, hunger 100, lifespan 100) and only
                // the parent's type and tile.
                Animal animal = new Animal();
                animal.animalType = animalType;
                animal.currentTileInfo = currentTileInfo;
                animal.SetPrey();
                // The tile walks its list backwards, so a newborn appended at the end is not
                // ticked in the current pass.
                currentTileInfo.animals.Add(animal);
                fertilityChance = 0;
            }
        }
    }

    /// <summary>
    /// Checks neighbors from last to first, adding to migrateChance for each: 15 if that neighbor
    /// is closer to desiredTemp, 25 if it holds more prey than here, 25 if predators here outnumber
    /// this animal's own type, and 25 if hunger is above 75. The chance keeps growing across
    /// neighbors and rounds, so each later neighbor is tried with a higher chance; the first
    /// success moves the animal and returns.
    /// </summary>
    public void Migrate()
    {
        for (int i = currentTileInfo.neighborTileInfo.Count - 1; i >= 0; i--)
        {
            if (currentTileInfo.neighborTileInfo[i] != null)
            {
                float currentTemp = currentTileInfo.currentTemperature;
                float otherTemp = currentTileInfo.neighborTileInfo[i].currentTemperature;

                // Counts living animals of this type on the current tile, including this one.
                float currSeekAnimalCount = currentTileInfo.GetAnimalTypeCount(animalType);

                float seekPreyThere = 0;
                float seekPreyHere = 0;
                float seekPredatorHere = 0;
                if (Mathf.Abs(desiredTemp - currentTemp) > Mathf.Abs(desiredTemp - otherTemp))
                {
                    migrateChance += 15;
                }
                if (animalType == AnimalType.CARNIVORE)
                {
                    seekPreyThere += currentTileInfo.neighborTileInfo[i].GetAnimalTypeCount(AnimalType.HERBIVORE);
                    seekPreyThere += currentTileInfo.neighborTileInfo[i].GetAnimalTypeCount(AnimalType.OMNIVORE);
                    seekPreyHere += currentTileInfo.GetAnimalTypeCount(AnimalType.HERBIVORE);
                    seekPreyHere += currentTileInfo.GetAnimalTypeCount(AnimalType.OMNIVORE);
                }
                else if (animalType == AnimalType.HERBIVORE)
                {
                    seekPreyThere += currentTileInfo.neighborTileInfo[i].GetAnimalTypeCount(AnimalType.PLANT);
                    seekPreyHere += currentTileInfo.GetAnimalTypeCount(AnimalType.PLANT);
                    seekPredatorHere += currentTileInfo.GetAnimalTypeCount(AnimalType.CARNIVORE);
                }
                else if (animalType == AnimalType.OMNIVORE)
                {
                    seekPreyThere += currentTileInfo.neighborTileInfo[i].GetAnimalTypeCount(AnimalType.HERBIVORE);
                    seekPreyThere += currentTileInfo.neighborTileInfo[i].GetAnimalTypeCount(AnimalType.CARNIVORE);
                    seekPreyThere += currentTileInfo.neighborTileInfo[i].GetAnimalTypeCount(AnimalType.PLANT);
                    seekPreyHere += currentTileInfo.GetAnimalTypeCount(AnimalType.HERBIVORE);
                    seekPreyHere += currentTileInfo.GetAnimalTypeCount(AnimalType.CARNIVORE);
                    seekPreyHere += currentTileInfo.GetAnimalTypeCount(AnimalType.PLANT);
                    seekPredatorHere += currentTileInfo.GetAnimalTypeCount(AnimalType.CARNIVORE);
                }
                if (seekPreyThere > seekPreyHere)
                {
                    migrateChance += 25;
                }
                if (currSeekAnimalCount < seekPredatorHere)
                {
                    migrateChance += 25;
                }
                if (hunger > 75)
                {
                    migrateChance += 25;
                }

                // mobility scales the built-up chance: 40 points with mobility 1 succeed when a
                // roll from 0 to 100 lands under 40.
                if (migrateChance * mobility > Random.Range(0f, 100f))
                {
                    // Added to the neighbor before leaving this tile; if that neighbor is ticked
                    // later in the same world pass, this animal is ticked again there.
                    currentTileInfo.neighborTileInfo[i].animals.Add(this);
                    // This animal sits at the index the old tile is currently visiting, so
                    // removing it only shifts entries already visited.
                    currentTileInfo.animals.Remove(this);
                    currentTileInfo = currentTileInfo.neighborTileInfo[i];
                    migrateChance = 0;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Feeds only when a roll from 0 to 99 exceeds hunger, so an animal at 100 never eats and a
    /// starving one almost always does. Plants draw moisture from the tile and refill to 100;
    /// others kill one random living animal of a randomly chosen prey type on this tile.
    /// </summary>
    public void Eat()
    {
        if (currentTileInfo != null)
        {
            if (hunger < Random.Range(0, 100))
            {
                if (animalType == AnimalType.PLANT)
                {
                    // Any positive moisture lets a plant feed; with craving 1 and moisture 0.5,
                    // the tile drops to -0.5.
                    if (currentTileInfo.currentMoisture > 0)
                    {
                        currentTileInfo.currentMoisture -= 1 * craving;
                        hunger = 100;
                    }
                }
                else
                {
                    int preyCount = 0;
                    if(animalType == AnimalType.CARNIVORE)
                    {
                        preyCount += currentTileInfo.GetAnimalTypeCount(AnimalType.HERBIVORE);
                        preyCount += currentTileInfo.GetAnimalTypeCount(AnimalType.OMNIVORE);
                    }
                    else if(animalType == AnimalType.HERBIVORE)
                    {
                        preyCount += currentTileInfo.GetAnimalTypeCount(AnimalType.PLANT);
                    }
                    else if (animalType == AnimalType.OMNIVORE)
                    {
                        preyCount += currentTileInfo.GetAnimalTypeCount(AnimalType.HERBIVORE);
                        preyCount += currentTileInfo.GetAnimalTypeCount(AnimalType.CARNIVORE);
                        preyCount += currentTileInfo.GetAnimalTypeCount(AnimalType.PLANT);
                    }
                    // preyCount only gates whether any prey exists; the prey type is then chosen
                    // at random and may have none here.
                    if (prey != null && preyCount > 0)
                    {
                        AnimalType animalToEat = prey[Random.Range(0, prey.Count)];
                        // Only living animals are listed, so prey already marked dead this round
                        // cannot be eaten twice.
                        List<Animal> listOfAnimalsToEat = currentTileInfo.GetListByAnimalType(animalToEat);

                        if (listOfAnimalsToEat != null &&  listOfAnimalsToEat.Count > 0)
                        {
                            Animal animalBeingEaten = listOfAnimalsToEat[Random.Range(0, listOfAnimalsToEat.Count)];
                            // Gains the prey's remaining hunger, capped at 100: an eater at 40
                            // eating prey at 70 ends at 100.
                            hunger += animalBeingEaten.hunger;
                            hunger = Mathf.Clamp(hunger, 0, 100);
                            // Marked dead but left in the list; the prey's own Tick removes it and
                            // releases its energy.
                            animalBeingEaten.isAlive = false;
                        }
                    }
                }
            }
        }
    }

    public void ReleaseEnergy()
    {
        // An animal dying at hunger 50 with energyValue 0.01 returns 0.005 energy.
        World.data.energyBar.UpdateEnergy(energyValue * (hunger / 100f));
    }

    /// <summary>
    /// Dead when starved, too old, too far from its desired temperature, or marked eaten.
    /// </summary>
    public bool IsDead()
    {
        float deltaTemp = Mathf.Abs(currentTileInfo.currentTemperature - desiredTemp);
        return hunger <= 0 || age >= lifespan || deltaTemp > tempThreshold || !isAlive;
    }

    /// <summary>
    /// Dead animals release energy and leave the tile before any aging; living ones lose hunger,
    /// age, and run a behavior round each time timer passes tick.
    /// </summary>
    public void Tick(float time)
    {
        if (IsDead())
        {
            ReleaseEnergy();
            currentTileInfo.animals.Remove(this);
            return;
        }
        hunger -= (time * craving);
        age += time;
        timer += time;
        if (timer > tick)
        {
            // Reset to 0 rather than reduced by tick, so time past the threshold is dropped.
            timer = 0;
            Eat();
            GiveBirth();
            // Plants never migrate.
            if (animalType != AnimalType.PLANT)
            {
                Migrate();
            }
        }
    }

}
