namespace QualifyingNetConfig
{
    // pairType of the ranked-match poll; 3 = EModeType.eQualifying.
    public enum PairType
    {
        FUZZY = 3,
    }
}
