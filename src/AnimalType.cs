using UnityEngine;


/// <summary>
/// Enum of the possible Animal types, and their values.
/// </summary>
public enum AnimalType
{
    OMNIVORE = 1,
    HERBIVORE = 2,
    CARNIVORE = 3,
    PLANT = 4
};
