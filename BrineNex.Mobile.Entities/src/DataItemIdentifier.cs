/*
 * Pairs a data item id with a zone number. Inheriting from Tuple gives it value equality and
 * hashing over both parts, so it works as a dictionary key.
 */
using System;

namespace BrineNex.Mobile.Entities
{
   public class DataItemIdentifier: Tuple<eDataItemId, int>
   {
      #region ctor

      public DataItemIdentifier(eDataItemId id, int zone): base(id, zone)
      {
      }

      #endregion

      #region public methods

      public eDataItemId Id
      {
         get { return Item1; }
      }

      public int Zone
      {
         get { return Item2; }
      }
      #endregion
   }
}
