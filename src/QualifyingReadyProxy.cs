/*
 * Declares an empty class whose constructor does nothing and holds no state.
 */
using System;using System.Collections;using System.Collections.Generic;using LitJson;using UnityEngine;
public class QualifyingReadyProxy{
    public QualifyingReadyProxy()
    {
    }
}
