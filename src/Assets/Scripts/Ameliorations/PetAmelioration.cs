/*
 * Replaces any pet of the prefab's exact type with a fresh one. The new pet is spawned at the
 * hero's position, unparented, then linked to the hero.
 */
using Modifiers;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "Pet", menuName = "ScriptableObjects/Ameliorations/Pet")]
public class PetAmelioration : HeroAmelioration
{
    [SerializeField] private GameObject _petPrefab;

    protected override void InternalApplyOn(Hero hero)
    {
        System.Type petType = _petPrefab.GetComponent<IPet>().GetType();
        // Matched by exact runtime type. The cast below needs this pet to be a MonoBehaviour.
        IPet petToKill = hero.GetPets().FirstOrDefault(p => p.GetType() == petType);
        if (petToKill != null)
        {
            GameObjectFactory.Destroy(((MonoBehaviour)petToKill).gameObject);
            hero.RemovePet(petToKill);
        }
        IPet pet = GameObjectFactory.Instantiate(_petPrefab, hero.transform.position, Quaternion.identity).GetComponent<IPet>();
        pet.SetHero(hero);
        hero.AddPet(pet);
    }
}
