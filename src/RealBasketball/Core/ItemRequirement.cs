/*
 * A serializable pair of a requirement type and an integer value, with public fields and no
 * validation.
 */
namespace RealBasketball.Core
{
    [System.Serializable]
    public class ItemRequirement
    {
        public ItemRequirementType RequirementType;
        public int Value;
    }
}
