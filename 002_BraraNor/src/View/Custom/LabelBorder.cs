/*
 * Adds no members to Label; only its distinct type sets it apart.
 */
using Xamarin.Forms;

namespace BraraNor.View.Custom
{
    public class LabelBorder : Label
    {
    }
}
