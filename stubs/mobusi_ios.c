/* Stand-in for the Mobusi ad network's native iOS side, which a Unity iOS build links into the player as
 * "__Internal". It keeps the callbacks that MobusiIOSDelegate registers and reports to them as the network
 * would, on the next turn of the player's run loop (_HostRunLoop). No ad is fetched over a network: a fetch
 * loads at once, and a shown ad stays on screen until the person (the host) calls _HostClose.
 * Type codes: 0 banner, 1 interstitial, 2 video, 3 rewarded video. */
#include <stdio.h>
#include <string.h>

typedef void (*Callback1)(const char *);
typedef void (*Callback3)(const char *, const char *, const char *);
typedef void (*Callback5)(const char *, const char *, const char *, const char *, const char *);

static Callback1 onInitialized;
static Callback3 onMediationLoaded, onError, onClick, onClose, onReward;
static Callback5 onShow;

void _RegisterOnInitialized(Callback1 callback) { onInitialized = callback; }
void _RegisterOnMediationLoaded(Callback3 callback) { onMediationLoaded = callback; }
void _RegisterOnErroronClose(Callback3 callback) { onError = callback; }
void _RegisterOnClick(Callback3 callback) { onClick = callback; }
void _RegisterOnClose(Callback3 callback) { onClose = callback; }
void _RegisterOnShow(Callback5 callback) { onShow = callback; }
void _RegisterOnReward(Callback3 callback) { onReward = callback; }

enum Report { INITIALIZED, LOADED, SHOWN, FAILED, REWARDED, CLOSED };

struct Event {
	enum Report report;
	int type;
	char zone[64];
};

static struct Event events[32];
static int eventCount;
static int loaded[4];
static int onScreen = -1;
static char onScreenZone[64];

static void post(enum Report report, int type, const char *zone)
{
	if (eventCount < 32) {
		events[eventCount].report = report;
		events[eventCount].type = type;
		snprintf(events[eventCount].zone, sizeof events[eventCount].zone, "%s", zone ? zone : "");
		eventCount++;
	}
}

void _Init(const char *appId)
{
	memset(loaded, 0, sizeof loaded);
	eventCount = 0;
	onScreen = -1;
	post(INITIALIZED, 0, appId);
}

void _SetLogging(int logging)
{
}

void _InitTest(const char *appId)
{
	printf("mobusi_ios: test mode for %s\n", appId);
	fflush(stdout);
}

void _Fetch(int type)
{
	loaded[type] = 1;
	post(LOADED, type, "");
}

int _IsLoaded(int type)
{
	return loaded[type];
}

void _Show(int type, const char *zone)
{
	if (!loaded[type]) {
		post(FAILED, type, zone);
		return;
	}
	if (type != 0) {
		loaded[type] = 0;
		onScreen = type;
		snprintf(onScreenZone, sizeof onScreenZone, "%s", zone);
	}
	post(SHOWN, type, zone);
}

void _Hide(void)
{
}

/* The host's part: the full-screen ad on screen (or -1), and the person closing it. */
int _HostOnScreen(void)
{
	return onScreen;
}

void _HostClose(void)
{
	if (onScreen < 0)
		return;
	if (onScreen == 3)
		post(REWARDED, onScreen, onScreenZone);
	post(CLOSED, onScreen, onScreenZone);
	onScreen = -1;
}

void _HostRunLoop(void)
{
	struct Event batch[32];
	int count = eventCount;
	memcpy(batch, events, sizeof batch);
	eventCount = 0;
	for (int i = 0; i < count; i++) {
		char type[8];
		snprintf(type, sizeof type, "%d", batch[i].type);
		const char *zone = batch[i].zone;
		switch (batch[i].report) {
		case INITIALIZED: onInitialized("1"); break;
		case LOADED: onMediationLoaded("mobusi", type, ""); break;
		case SHOWN: onShow(type, "mobusi", zone, batch[i].type == 0 ? "320" : "0", batch[i].type == 0 ? "50" : "0"); break;
		case FAILED: onError(type, "no ad loaded", zone); break;
		case REWARDED: onReward(type, "mobusi", zone); break;
		case CLOSED: onClose(type, "mobusi", zone); break;
		}
	}
}
