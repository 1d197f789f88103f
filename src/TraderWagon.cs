/*
 * Wagon subclass that adds only a Hall reference and a wayBack flag.
 */
using UnityEngine;

public class TraderWagon : Wagon {

    public Hall toHall;

    public bool wayBack;

    public TraderWagon() {
    }
}
