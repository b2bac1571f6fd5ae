/*
 * An empty serializable class that holds no fields or behaviour.
 */
using System;

[Serializable]
public class Upgrades
{
}
