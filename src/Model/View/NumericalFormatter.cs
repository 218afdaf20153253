using System.Text;
using ScottGarland;

namespace HoneyClicker.Model.View
{
    /// <summary>
    /// Short form of big numbers: 1234 is "1.23K", 5000000 is "5.00M". The decimals are cut, not
    /// rounded. Past the last suffix the number before "Dc" keeps growing.
    /// </summary>
    public class NumericalFormatter
    {
        private static readonly string[] SUFFIXES = new string[] { "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No", "Dc" };

        public string Format(BigInteger value)
        {
            if (value < 1000)
            {
                return value.ToString();
            }

            string digits = value.ToString();
            int group = (digits.Length - 1) / 3;
            if (group > SUFFIXES.Length)
            {
                group = SUFFIXES.Length;
            }
            int integerLength = digits.Length - group * 3;

            return new StringBuilder()
                .Append(digits, 0, integerLength)
                .Append(".")
                .Append(digits, integerLength, 2)
                .Append(SUFFIXES[group - 1])
                .ToString();
        }
    }
}
