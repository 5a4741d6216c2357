/*
 * Lists the formulas a scored form element can use: SUM, MIN, MAX, AVG and PERCENTAGE.
 */
namespace BraraNor.Model.Collect.Elements
{
    public enum ScoredFormula
    {
        SUM,
        MIN,
        MAX,
        AVG,
        PERCENTAGE
    }
}
