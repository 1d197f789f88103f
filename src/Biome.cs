/*
 * Flag enum of map biomes; each value is its own bit, so values combine.
 */
using System;


[Flags]
public enum Biome
{
    Ocean = 1,
    Marsh = 2,
    Ice = 4,
    Lake = 8,
    Beach = 16,
    Snow = 32,
    Bare = 64,
    Grassland = 128,
    Forest = 256,
    PastureLand = 512,
    Desert = 1024
}
