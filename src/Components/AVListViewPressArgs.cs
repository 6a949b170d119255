/*
 * Holds a pair of integer X and Y coordinates.
 */
namespace Pelbedor.Components;

public class AVListViewPressArgs
{
    public int X;
    public int Y;
}
