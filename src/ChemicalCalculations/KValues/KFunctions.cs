/*
 * Maps unit prefixes to decimal scale factors and applies them to a value by multiplying or
 * dividing. Each ApplyK pair takes either a prefix, looked up through ReturnKValues, or a raw
 * factor.
 */
namespace ChemicalCalculations.KValues
{
    public static class KFunctions
    {
        public enum Prefix
        {
            Nano,
            Micro,
            Mili,
            None,
            Kilo
        }
        public static decimal ReturnKValues(Prefix prefix)
        {

            switch (prefix)
            {
                case Prefix.Nano:
                    return 0.000000010M;
                case Prefix.Micro:
                    return 0.000010M;
                case Prefix.Mili:
                    return 0.010M;
                case Prefix.None:
                    return 1M;
                case Prefix.Kilo:
                    return 10000M;
                // Values outside the enum fall back to a factor of 1, which leaves results
                // unchanged.
                default:
                    return 1;
            }
        }


        public static decimal ApplyKMultiplication(decimal result, decimal modifier)
        {
            return result * modifier;
        }

        public static decimal ApplyKMultiplication(decimal result, Prefix prefix)
        {
            return result * ReturnKValues(prefix);
        }



        /// <summary>
        /// A modifier of 0 throws DivideByZeroException, as decimal division does.
        /// </summary>
        public static decimal ApplyKDivision(decimal result, decimal modifier)
        {
            return result / modifier;
        }

        /// <summary>
        /// Example: 2 with Prefix.Mili gives 2 / 0.010 = 200.
        /// </summary>
        public static decimal ApplyKDivision(decimal result, Prefix prefix)
        {
            return result / ReturnKValues(prefix);
        }
    }
}
