/*
 * Immutable value record that holds a calendar event's title, description, and start and end
 * times.
 */
using System;

namespace TelnoVik.Talk.ConferencesHistory.Entities;

public record ConferenceCalendarEventInfo(string Title,
                                          string Description,
                                          DateTime StartTime,
                                          DateTime EndTime);
