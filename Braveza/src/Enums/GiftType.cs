/*
 * The kinds a gift can be; Gift stores one, or null when none is set.
 */
namespace Braveza.Enums
{
    public enum GiftType
    {
        Cash,
        Cloths,
        Gold,
        Silver,
        Jewellery,
        Showcase,
        Electronic,
        Toy,
        Other
    }
}
