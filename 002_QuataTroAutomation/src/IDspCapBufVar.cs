namespace QuataTro.Automation
{
   /// <summary>
   /// So that the sorting of dsc capture buffer Variables is possible from a GUI DisplayVariableList or other similar lists, the sorting binary search code
   /// requires that a read only accessor to Name <variable>must</variable> exist in order to determine sorting acessibility.  Otherwise the object
   /// derived from IDspCapBufVar will be asigned to the "end of the list".  In fact, the internal member _name must have a get accessor.
   /// </summary>
   public interface IDspCapBufVar
   {
      /// <summary>
      /// The sort code needs this getter; an implementation without it places the variable at the
      /// end of the list.
      /// </summary>
      string Name { get; }
      string Description { get; }
      DataType Datatype { get; }
      string Units { get; }
      string DescriptionAlt { get; }
   }
}
