namespace Portal.ClientEx.Predictor
{
    /// <summary>
    /// Маршруты, используемые сервисом прогнозирующим ошибка ввода
    /// </summary>
    public static class PredictorPaths
    {
        /// <summary>
        /// Путь для поиска деталей по подбору
        /// </summary>
        public static readonly string FindUser = "predictor/v2.0/aufinder";

        /// <summary>
        /// Путь для поиска деталей по идентификатору
        /// </summary>
        public static readonly string FindAbonent = "predictor/v2.0/abonfinder";

        /// <summary>
        /// Путь для поиска деталей по идентификаторам
        /// </summary>
        public static readonly string FindUsers = "predictor/v2.0/usersfinder";
    }
}
