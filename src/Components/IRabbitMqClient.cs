namespace Briraria.Platform.Search.Indexer.Services.Components
{
    /// <summary>
    /// Клиент для работы с RabbitMQ
    /// </summary>
    public interface IRabbitMqClient
    {
        /// <summary>
        /// Отправить сообщение в очередь
        /// </summary>
        /// <param name="payload">Сообщение</param>
        /// <param name="queueName">Наименование очереди</param>
        void SendObjectToQueue(object payload, string queueName);

        /// <summary>
        /// Получить сообщение из очереди без объявления очереди
        /// </summary>
        /// <param name="queueName">Наименование очереди</param>
        /// <param name="autoAckowledge">true, если не требуется потверждать получение сообщения</param>
        /// <returns>Сообщение. null, если в очереди нет сообщений</returns>
        (object, ulong)? GetObjectFromQueue(string queueName, bool autoAckowledge);

        /// <summary>
        /// Получить сообщение из очереди с объявлением очереди. Сообщение автоматически подтверждается
        /// </summary>
        /// <param name="queueName">Наименование очереди</param>
        /// <returns>Сообщение. null, если в очереди нет сообщений</returns>
        object GetObjectFromQueue(string queueName);

        /// <summary>
        /// Очистить очередь
        /// </summary>
        /// <param name="queueName">Наименование очереди</param>
        /// <returns>Колличество удаленных сообщений</returns>
        long Purge(string queueName);

        /// <summary>
        /// Получить информацию о количестве элементов в очереди
        /// </summary>
        /// <param name="queueName">Наименование очереди</param>
        long GetItemsCount(string queueName);

        /// <summary>
        /// Подтвердить получение сообщения
        /// </summary>
        /// <param name="queueName">Имя очереди</param>
        /// <param name="deliveryTag">Тэг сообщения</param>
        void AcknowledgeObject(string queueName, ulong deliveryTag);
    }
}
