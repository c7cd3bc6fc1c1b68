/*
 * Plain data holders: ConstData keeps shared constants, and UserArenaData holds an array of
 * UserArenaOne records, each storing an arena's unlock flag, online and offline best scores, kill
 * counts, HP values and game count.
 */
using UnityEngine;
using LitJson;

public class ConstData
{
    public static int MAXARENANUMBER = 5;
    public static string ARENADATA = "ARENADATA";
    public static string LANGUAGE = "LANGUAGE";
}

public class UserArenaData
{
    public UserArenaOne[] arenaList;

    public int heighFirstUnlock;

}

public class UserArenaOne
{

    public bool unlock;
    public int maxonlineScore;
    public int maxofflineScore;
    public int killonline ;
    public int killoffline ;
    public int killonlineover ;
    public int killofflineover ;
    public int maxHPonline ;
    public int maxHPoffline ;

    public int gameNumber;
}
