/*
 * Holds the build version and texture compression setting, read once from a text resource when
 * BuildInfo is first touched.
 */
using System;
using UnityEngine;

public struct BuildVersion
{
    public int majorVersion;
    public int minorVersion;
    public int build;

    public BuildVersion( int majorVersion, int minorVersion, int build )
    {
        this.majorVersion = majorVersion;
        this.minorVersion = minorVersion;
        this.build = build;
    }

    /// <summary>
    /// Needs at least three dot-separated numbers; fewer throw IndexOutOfRangeException.
    /// </summary>
    public BuildVersion( string versionString )
    {
        int[] values = Helper.ParseStringToIntArray( versionString, '.' );

        this.majorVersion = values[0];
        this.minorVersion = values[1];
        this.build = values[2];
    }

    public BuildVersion IncrementBuild()
    {
        return new BuildVersion( this.majorVersion, this.minorVersion, build + 1 );
    }


    public override string ToString()
    {
        // The build number is padded to four digits, so 1.2.7 prints as 1.2.0007.
        return string.Format( "{0}.{1}.{2:0000}", majorVersion, minorVersion, build );
    }
}

public static class BuildInfo
{
    public const int VersionCode = 1;
    public static BuildVersion version;

    public static string textureCompression;
     static BuildInfo()
    {
        // Set before loading so that a failed read still leaves a value.
        textureCompression = "N";
        LoadFromFile();
    }

    static void LoadFromFile()
    {

        TextAsset textAsset = null;
        // Any failure, such as a missing asset or too few tokens, is swallowed. If only token 5 is
        // missing, version is already set while textureCompression stays N.
        try
        {
            textAsset = Resources.Load( "Build/build_info" ) as TextAsset;

            // Tokens are split on spaces and newlines; the version comes from token 1 and the
            // compression from token 5.
            string[] values = textAsset.text.Split( new char[] { ' ', '\n' } );


            version = new BuildVersion( values[1] );
            textureCompression = values[5];


        }
        catch ( Exception )
        {

        }
        finally
        {
            if ( textAsset != null )
            {
                Resources.UnloadAsset( textAsset );
            }
        }
    }
}
