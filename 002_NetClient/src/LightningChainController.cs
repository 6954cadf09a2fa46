/*
 * Declares an empty class with no fields, methods or state.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class LightningChainController
{
}
