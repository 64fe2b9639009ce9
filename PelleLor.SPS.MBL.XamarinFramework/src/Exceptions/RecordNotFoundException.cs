/*
 * Thrown by the business components when a lookup by id finds no record.
 */
using System;

namespace PelleLor.SPS.MBL.XamarinFramework.Exceptions
{
    public class RecordNotFoundException : Exception
    {
        public RecordNotFoundException() { }

        public RecordNotFoundException(string message) : base(message) { }
    }
}
