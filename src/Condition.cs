/*
 * Parses a single comparison such as "name == value", "name != value" or "name !== value" and
 * checks it against a WMIConfig. A missing property counts as false except for the !== form.
 */
using System;

namespace SolraDor
{
    class Condition
    {
        private String propName;
        private BoolOp propOp;
        private String propValue;
        public static Condition Parse(String conditionStr) {
            Condition condition = new Condition();
            int opStrLength = 2;
            // "!=" is searched first because "a !== b" also contains "==" at the second '='.
            // Searching "==" first would split it as Equal with the name "a !".
            int opIndex = conditionStr.IndexOf("!=");
            if (opIndex != -1) {
                // A '=' right after "!=" makes the three-character operator. For "mode !== on",
                // opIndex is 5, the name is "mode" and the value taken after index 8 is "on".
                if (opIndex + 2 < conditionStr.Length && conditionStr[opIndex + 2] == '=') {
                    opStrLength = 3;
                    condition.propOp = BoolOp.NotEqualOrUndefined;
                }
                else {
                    condition.propOp = BoolOp.NotEqual;
                }
            }
            else {
                opIndex = conditionStr.IndexOf("==");
                if (opIndex != -1) {
                    condition.propOp = BoolOp.Equal;
                }
                else {
                    throw new ArgumentException("Expected statement to contain == or !=");
                }
            }
            condition.propName = conditionStr.Substring(0, opIndex).Trim();
            condition.propValue = conditionStr.Substring(opIndex + opStrLength).Trim();
            return condition;
        }

        public bool Evaluate(WMIConfig config) {
            // A missing key yields true only for NotEqualOrUndefined. Plain NotEqual returns
            // false, so "x != 1" fails when x is not set.
            if (!config.ContainsKey(propName)) {
                if (propOp == BoolOp.NotEqualOrUndefined)
                {
                    return true;
                }
                else {
                    return false;
                }
            }
            switch (propOp)
            {
                case BoolOp.Equal:
                    // Ordinary string equality: case-sensitive, and the stored value is not
                    // trimmed.
                    return config[propName] == propValue;
                case BoolOp.NotEqual:
                case BoolOp.NotEqualOrUndefined:
                    return config[propName] != propValue;
                default:
                    throw new ArgumentException("Unexpected bool op: " + propOp);
            }
        }
    }

    enum BoolOp
    {
        Equal,
        NotEqual,
        NotEqualOrUndefined
    }
}
