namespace Garrino.DALVOBEX.Aggregator.Public.Helpers
{
    /// <summary>
    /// Выбор формы слова после числа.
    /// </summary>
    public static class WordForm
    {
        /// <summary>
        /// form1 для 1, 21, 31…; form2 для 2–4, 22–24…; form5 для остальных, включая 11–14.
        /// </summary>
        public static string PluralForm(int count, string form1, string form2, string form5)
        {
            int n = System.Math.Abs(count) % 100;
            if (n >= 11 && n <= 14)
            {
                return form5;
            }

            switch (n % 10)
            {
                case 1:
                    return form1;
                case 2:
                case 3:
                case 4:
                    return form2;
                default:
                    return form5;
            }
        }
    }
}
