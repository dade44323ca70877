/*
 * List of GameUnit with a sort by horizontal position in either direction, plus constructors with
 * or without an initial capacity.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ListFieldGameUnit : List<GameUnit>
{
    /// <summary>
    ///  空のContainerを初期化します。
    /// </summary>
    public ListFieldGameUnit()
        : base()
    { }
    /// <summary>
    /// 指定した要素数の空のContainerを初期化します。
    /// </summary>
    /// <param name="max">要素数</param>
    public ListFieldGameUnit(int max)
        : base(max)
    { }




    /// <summary>
    /// Listを任意の基準でソートします。
    /// </summary>
    /// <param name="ascend">昇順なら真、降順なら偽</param>
    public void SortPosition(bool ascend = true)
    {
        if (ascend)
        {
            // Equal x returns 0; List.Sort is unstable, so units sharing an x may end up in any
            // order.
            base.Sort(delegate(GameUnit arg1, GameUnit arg2)
            {
                if (arg1.position.x == arg2.position.x) { return 0; }
                if (arg1.position.x >= arg2.position.x) { return 1; }
                else { return -1; }
            });
        }
        else
        {
            // Same comparison with the signs swapped, so larger x comes first; for example, x
            // values 5, 2, 9 sort to 9, 5, 2.
            base.Sort(delegate(GameUnit arg1, GameUnit arg2)
            {
                if (arg1.position.x == arg2.position.x) { return 0; }
                if (arg1.position.x >= arg2.position.x) { return -1; }
                else { return 1; }
            });
        }
    }
}
