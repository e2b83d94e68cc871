namespace QuataTro.Automation
{
    /// <summary>
    /// Property grid category names shared by the HMI interfaces.
    /// </summary>
    public static class CommonCategoryNames
    {
        public const string Check_Out = "Check Out";
        public const string Description = "Description";
        public const string Name = "Name";
        public const string Nominal = "Nominal";
    }
}
