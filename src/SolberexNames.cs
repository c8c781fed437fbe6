// Solberex is the older name of the Skadi descriptors; the two names are the same types.
global using SolberexData = SkadiData;
global using SolberexPrefab = SkadiPrefab;
global using SolberexSprite = SkadiSprite;
