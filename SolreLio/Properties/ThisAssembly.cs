/// <summary>
/// Holds source control facts and version numbers as bool and string constants, grouped by nested
/// classes; because they are const, the compiler copies their values into every assembly that reads
/// them.
/// </summary>
class ThisAssembly
{
  public class Git
  {
    public const bool IsDirty = false;
		public const string IsDirtyString = "false";
    public const string Branch = "release-4.8.0-sr1.2";
    public const string Commit = "dfb866be1";
    public const string Sha = "dfb866be14731d69f3e6d0d1f574fad9b38544e2";
    public const string Commits = "352";
    public const string Tag = "release-4.8.0-sr1.2";
    public const string BaseTag = "release-4.8.0-sr1.2";

    public class BaseVersion
    {
      public const string Major = "4";
      public const string Minor = "8";
      public const string Patch = "0";
    }

    public class SemVer
    {
      public const string Major = "4";
      public const string Minor = "8";
      /// <summary>
      /// Patch here equals the Commits count (352), not BaseVersion's patch of 0.
      /// </summary>
      public const string Patch = "352";
      public const string Label = "";
      public const string DashLabel = "";
      public const string Source = "File";
    }
  }
}
