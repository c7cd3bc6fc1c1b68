// The number before the dot of an entity key in the server's "entities".
public enum EntityType
{
    E_Entity_Hero = 1,
    E_Entity_Food = 2,
}
