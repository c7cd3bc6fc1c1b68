/*
 * Account sync states: none 0, in progress 1, finished 2, forced 3.
 */
using LitJson;
using UnityEngine;

public enum UserSynchroizedType
{
    NoSynchronized = 0,
    SynchronizedIng = 1,
    SynchronizedFinish = 2,
    TYPE_FORCE_SYNC = 3,
}
