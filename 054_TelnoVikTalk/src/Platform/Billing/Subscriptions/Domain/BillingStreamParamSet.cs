namespace TelnoVik.Talk.Platform.Billing.Subscriptions.Domain;

/// <summary> Стоимость вебинаров состоит из полисов, спикеров и подключенных стримов:
/// стоимость за всех спикеров = (формат_на_300 * спикеры_на_300) + (формат_на_600 * спикеры_на_600) + (формат_на_1000 * спикеры_на_1000) + (формат_на_2000 * спикеры_на_2000)
/// стоимость за всех зрителей = (формат_300 * зрители_300) + (формат_на_600 * зрители_на_600) + (формат_на_1000 * зрители_на_1000) + (формат_на_2000 * зрители_на_2000)
/// стоимость за все стримы = формат_на_1000 * кол-во_стримов
/// Стоимость за трансляции состоит из трансляций и зрителей:
/// стоимость за все стримы = формат_на_1000 * кол-во_стримов
/// стоимость за всех зрителей = (формат_300 * зрители_300) + (формат_на_600 * зрители_на_600) + (формат_на_1000 * зрители_на_1000) + (формат_на_2000 * зрители_на_2000)
/// </summary>
/// <param name="IncludeWebinar">true если абонент имеет доступ к подсистеме вебинаров</param>
/// <param name="IncludeBroadcast">true если абонент имеет доступ к подсистеме трансляций</param>
/// <param name="BroadcastMaxStreamsCount">Старое значение, доступно для устаревших тарифов</param>
/// <param name="WebinarMaxStreamsCount">Старое значение, доступно для устаревших тарифов</param>
/// <param name="BroadcastMaxViewersCount">Старое значение, доступно для устаревших тарифов</param>
/// <param name="WebinarMaxViewersCount">Старое значение, доступно для устаревших тарифов</param>
/// <param name="BroadcastMaxSpeakersCount">Старое значение, доступно для устаревших тарифов</param>
/// <param name="WebinarMaxSpeakersCount">Старое значение, доступно для устаревших тарифов</param>
/// <param name="IsOldTariff">Флаг, обозначающий устаревший тариф</param>
public record BillingStreamParamSet(
    bool IncludeWebinar,
    bool IncludeBroadcast,
    int BroadcastMaxStreamsCount,
    int WebinarMaxStreamsCount,
    int BroadcastMaxViewersCount,
    int WebinarMaxViewersCount,
    int BroadcastMaxSpeakersCount,
    int WebinarMaxSpeakersCount,
    bool IsOldTariff
);
