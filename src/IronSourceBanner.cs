/*
 * Banner size and position codes; sizes count up from 1.
 */
using UnityEngine;

public enum IronSourceBannerSize
{ 
    BANNER = 1,
    LARGE_BANNER,
    RECTANGLE_BANNER,

}

public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2,
}
