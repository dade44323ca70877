/*
 * LinkedList of GameEfx under its own type name, adding no members.
 */
using UnityEngine;
using System.Collections.Generic;

public class LinkedListGameEfx : LinkedList<GameEfx>
{
    public LinkedListGameEfx()
        : base()
    { }
}
