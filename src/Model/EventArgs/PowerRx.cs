/*
 * Event data that carries a single text value, MAX, with no checks.
 */
using GalaSoft.MvvmLight;
using System;

namespace DalteNo.Model.EventArgs
{
    public class PowerRx : System.EventArgs
    {
        public string MAX { get; set; }

    }
}
