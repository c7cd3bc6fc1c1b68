// Value = text column of CSV/language minus 2 (columns 3, 4, ... hold eCN, eEN, ...).
public enum ELanguageType
{
    eCN = 1,
    eEN = 2,
    eBaXi = 3,
    eES = 4,
    eRU = 5,
    eCN_TR = 6,
    eJP = 7,
    eKR = 8,
}
