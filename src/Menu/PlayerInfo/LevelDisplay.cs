/*
 * Shows the player's level as a counter, either animated through SetLevel or set at once through
 * SetLevelImmediate, which alone also sets the optional XP bar.
 */
namespace Menu.PlayerInfo
{
using UnityEngine;

public class LevelDisplay : NamespacedMonoBehaviour
{
    public AnimatedDisplay display;
    public AnimatedProgressBar bar;
    private int lastLevel;

    public void SetLevel( int level, float xpProgress )
    {
        display.SetAnimated( level );
        lastLevel = PlayerData.Level;
    }

    public void SetLevelImmediate( int level, float xpProgress )
    {
        lastLevel = PlayerData.Level;
        display.SetImmediate( level );
        if( bar != null )
        {
            bar.SetImmediate( xpProgress );
        }
    }
}
}
