/*
 * How the multifix direction finder resolves the whole-cycle ambiguity of a pair's phase: not at
 * all (None), by rounding the golden-ratio combination of the three pair rotations (Standard), or
 * by fixed thresholds on that combination (Extended).
 */
public enum AmbiguityResolverType
{
    None,
    Standard,
    Extended
}
