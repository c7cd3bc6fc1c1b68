namespace QualifyingNetConfig
{
    // roomType of the ranked-match poll; 0 = all arenas (EArenaType.eALL).
    public enum RoomType
    {
        MIXED = 0,
    }
}
