using System;
using Microsoft.Extensions.Logging;
using SIPSorcery.Net;

public class RtpSequenceNumberGapFilter
{
    private readonly ushort _maxAllowedGap;
    private readonly ILogger _logger;
    private ushort? _lastOriginalSeq;
    private ushort? _lastCorrectedSeq;
    private int _offset;

    /// <summary>
    /// RtpSequenceNumberGapFilter — позволяет обнаруживать большие разрывы в последовательных номерах RTP-пакетов
    /// и сдвигать их так, чтобы избежать перезаписи ранее сохранённых пакетов в буфере jitterBuffer.
    /// </summary>
    /// <param name="maxAllowedGap">Максимально допустимый разрыв между последовательными номерами</param>
    public RtpSequenceNumberGapFilter(ushort maxAllowedGap = 20, ILogger? logger = null)
    {
        _maxAllowedGap = maxAllowedGap;
        _logger = logger;
        _lastOriginalSeq = null;
        _lastCorrectedSeq = null;
        _offset = 0;
    }

    /// <summary>
    /// Вызывается для каждого RTP-пакета перед его записью в jitterBuffer.
    /// Возвращает тот же пакет, при необходимости с изменённым sequenceNumber.
    /// </summary>
    public RTPPacket ProcessPacket(RTPPacket packet)
    {
        if (packet == null)
        {
            throw new ArgumentNullException(nameof(packet));
        }

        var originalSeq = packet.Header.SequenceNumber;
        // Если это первый пакет – инициализируем состояние и не выполняем никаких сдвигов
        if (!_lastOriginalSeq.HasValue)
        {
            // The first packet sets the baseline with a zero offset and passes through unchanged.
            _lastOriginalSeq = originalSeq;
            _lastCorrectedSeq = originalSeq;
            _offset = 0;
            packet.Header.SequenceNumber = originalSeq;
            return packet;
        }

        // Ожидаемый sequence number исходя из предыдущего пакета
        ushort expectedSeq = (ushort)(_lastOriginalSeq.Value + 1);
        // Вычисляем численное расстояние по модулю 65536
        int diffRaw = (originalSeq - expectedSeq) & 0xFFFF;
        // Приводим диапазон к [-32768, +32767]
        short diff = (diffRaw > 32767) ? (short)(diffRaw - 65536) : (short)diffRaw;

        // The distance is taken from last+1, so an in-order packet gives 0 and a repeat of the
        // last number gives -1. A jump of exactly maxAllowedGap still counts as small and keeps
        // the current offset.
        if (Math.Abs((int)diff) <= _maxAllowedGap)
        {
            // Нет большого скачка. Применяем текущий offset, полученное значение может перейти через границы uint16, поэтому обрезаем по модулю 65536
            ushort correctedSeq = (ushort)((originalSeq + _offset) & 0xFFFF);
            // The offset stays in force after a jump, so small gaps keep the shifted numbering.
            packet.Header.SequenceNumber = correctedSeq;
            _lastOriginalSeq = originalSeq;
            _lastCorrectedSeq = correctedSeq;
        }
        else
        {
            // Обнаружен большой скачок
            _logger?.LogDebug(
                "Обнаружен скачок sequence number: originalSeq={OriginalSeq}, lastOriginalSeq={LastOriginalSeq}, diff={Diff}, maxAllowedGap={MaxAllowedGap}",
                originalSeq, _lastOriginalSeq, diff, _maxAllowedGap);

            // Вычисляем сдвиг так, чтобы продолжить последнюю скорректированную последовательность (lastCorrectedSeq)
            // с учетом выбранного gap'а
            ushort targetSeq;
            if (diff > 0)
            {
                // A forward jump is placed maxAllowedGap ahead of the last corrected number rather
                // than directly after it.
                targetSeq = (ushort)((_lastCorrectedSeq.Value + _maxAllowedGap) & 0xFFFF);
            }
            else // diff < 0 и |diff| > maxAllowedGap
            {
                // A backward jump is placed maxAllowedGap behind the last corrected number, so it
                // still reads as older.
                targetSeq = (ushort)((_lastCorrectedSeq.Value - _maxAllowedGap) & 0xFFFF);
            }

            // При этом corrected = original + offset → offset = target - original
            _offset = (targetSeq - originalSeq);
            // The offset may be negative or beyond 16 bits, so the result is masked. Example: last
            // corrected 100, gap 20, original jumps to 5000: target 120, offset -4880, corrected
            // 120; the next original 5001 then becomes 121 through the non-jump path.
            ushort correctedSeq = (ushort)((originalSeq + _offset) & 0xFFFF);
            packet.Header.SequenceNumber = correctedSeq;
            _logger?.LogInformation(
                "Большой скачок sequence number: originalSeq={OriginalSeq}, lastOriginalSeq={LastOriginalSeq}, diff={Diff}, maxAllowedGap={MaxAllowedGap}, newOffset={Offset}, correctedSeq={CorrectedSeq}",
                originalSeq, _lastOriginalSeq, diff, _maxAllowedGap, _offset, correctedSeq);
            // The raw number is stored so later packets are compared raw against raw; the new
            // offset carries forward to every following packet until the next jump or Reset.
            _lastOriginalSeq = originalSeq;
            _lastCorrectedSeq = correctedSeq;
        }

        // Пакет не нужно отбрасывать
        return packet;
    }

    /// <summary>
    /// Метод сброса состояния фильтра (например, при начале нового сеанса захвата).
    /// </summary>
    public void Reset()
    {
        _logger?.LogDebug(
            "Сброс состояния фильтра sequence number. Последние значения: lastOriginalSeq={LastOriginalSeq}, lastCorrectedSeq={LastCorrectedSeq}, offset={Offset}",
            _lastOriginalSeq, _lastCorrectedSeq, _offset);
        // Clearing both numbers makes the next packet start a new baseline.
        _lastOriginalSeq = null;
        _lastCorrectedSeq = null;
        _offset = 0;
    }
}
