/*
 * A client variable with bind information and a byte count for one element or the whole array.
 */
using System;

namespace QuataTro.Automation
{
   public interface ILiveServerVar : ILiveClientVar
   {
      Object BindInfo { get; set; }

      int NumBytes( bool ofEntireArray );
   }
}
