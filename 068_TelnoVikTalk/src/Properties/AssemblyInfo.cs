// Written for the build: 031's RoomActivityService (built in 074's project) keeps its online members in the users' BulkKeyCache.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("074_TelnoVikTalkChat")]
