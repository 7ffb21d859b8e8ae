/*
 * A resource gain at a place in the battle: the argument type of UnitHero's onGainResourceE event.
 * Nothing raises or reads that event yet, so no member of the gain is used.
 */
public class GainResourcePos {
}
