/*
 * Defines a ushort bit-flag set classifying a message's source. Values start at bit 1, leaving bit
 * 0 unassigned, and a combined mask tests membership with bitwise AND.
 */
namespace IxroTra.Code
{
    [System.Flags]
    public enum ChatSource : ushort
    {
        None = 0,            // 0 & anything = false
        LocalPlayer = 1 << 1,   //  2
        PartyMember = 1 << 2,   //  4
        AllianceMember = 1 << 3,   //  8
        OtherPlayer = 1 << 4,   //  16
        EngagedEnemy = 1 << 5,   //  32
        UnengagedEnemy = 1 << 6,   //  64
        FriendlyNpc = 1 << 7,   //  128
        PetOrCompanion = 1 << 8,   //  256
        PetOrCompanionParty = 1 << 9,   //  512
        PetOrCompanionAlliance = 1 << 10,  //  1024
        PetOrCompanionOther = 1 << 11,  //  2048
    }
}
