/*
 * Stand-in for the payment SDK's native library "sfunityoffline" (the Yijie/1SDK offline
 * billing plugin that SdkManager.cs calls through [DllImport("sfunityoffline")]).
 *
 * Billing is not rebuilt here. Every pay request is answered unpaid, the way the SDK answers,
 * by sending the named game object's method the JSON {"result":"1"}. Only a test's own call to
 * sfstub_answer_paid(1) makes pay answer paid ({"result":"0"}). The other calls do what a device
 * without the SDK's screens does. Every call logs itself.
 *
 * The library reaches the engine only through the context pointer that the engine stand-in
 * gives as the activity's raw object (AndroidJavaObject.GetRawObject()).
 */
#include <stdio.h>
#include <string.h>

struct unity_context {
    void (*send_message)(const char *obj, const char *method, const char *msg);
    void (*log)(const char *text);
};

#define PAID_MAX 32
#define ID_MAX 64

static int answer_paid;
static char paid_ids[PAID_MAX][ID_MAX];
static int paid_count;

static const char *str(const char *s)
{
    return s ? s : "(null)";
}

static void say(const struct unity_context *ctx, const char *text)
{
    if (ctx && ctx->log)
        ctx->log(text);
}

static void answer(const struct unity_context *ctx, const char *obj, const char *method,
                   const char *msg)
{
    if (ctx && ctx->send_message && obj && method)
        ctx->send_message(obj, method, msg);
}

/* Test hook: 0 (the default) answers every pay unpaid, 1 answers paid. */
void sfstub_answer_paid(int paid)
{
    answer_paid = paid != 0;
}

void onInit(const struct unity_context *ctx)
{
    say(ctx, "sfunityoffline: onInit");
}

void onInit_listener(const struct unity_context *ctx, const char *gameObject, const char *listener)
{
    char buf[256];
    snprintf(buf, sizeof buf, "sfunityoffline: onInit_listener %s.%s", str(gameObject), str(listener));
    say(ctx, buf);
}

void onExit(const struct unity_context *ctx)
{
    say(ctx, "sfunityoffline: onExit");
}

/* No SDK exit screen on this device: the exit goes through at once. */
void onExitWithUI(const struct unity_context *ctx, const char *gameObject, const char *method)
{
    char buf[256];
    snprintf(buf, sizeof buf, "sfunityoffline: onExitWithUI %s.%s, no exit screen here, exiting",
             str(gameObject), str(method));
    say(ctx, buf);
    answer(ctx, gameObject, method, "{\"result\":\"0\"}");
}

void pay(const struct unity_context *ctx, const char *id, const char *gameObject, const char *method)
{
    char buf[256];
    snprintf(buf, sizeof buf, "sfunityoffline: pay %s -> %s.%s, %s", str(id), str(gameObject),
             str(method), answer_paid ? "paid" : "unpaid (no billing here)");
    say(ctx, buf);
    answer(ctx, gameObject, method, answer_paid ? "{\"result\":\"0\"}" : "{\"result\":\"1\"}");
}

int isPaid(const struct unity_context *ctx, const char *id)
{
    char buf[128];
    int i, paid = 0;
    for (i = 0; id && i < paid_count; i++)
        if (strcmp(paid_ids[i], id) == 0)
            paid = 1;
    snprintf(buf, sizeof buf, "sfunityoffline: isPaid %s = %d", str(id), paid);
    say(ctx, buf);
    return paid;
}

void setPaid(const struct unity_context *ctx, const char *id)
{
    char buf[128];
    int i;
    snprintf(buf, sizeof buf, "sfunityoffline: setPaid %s", str(id));
    say(ctx, buf);
    if (!id || strlen(id) >= ID_MAX)
        return;
    for (i = 0; i < paid_count; i++)
        if (strcmp(paid_ids[i], id) == 0)
            return;
    if (paid_count < PAID_MAX)
        strcpy(paid_ids[paid_count++], id);
}

void viewMoreGames(const struct unity_context *ctx)
{
    say(ctx, "sfunityoffline: viewMoreGames, no more-games screen here");
}

int isMusicEnabled(const struct unity_context *ctx)
{
    say(ctx, "sfunityoffline: isMusicEnabled = 1");
    return 1;
}

void onPause(const struct unity_context *ctx)
{
    say(ctx, "sfunityoffline: onPause");
}

void onResume(const struct unity_context *ctx)
{
    say(ctx, "sfunityoffline: onResume");
}

void extend(const struct unity_context *ctx, const char *data, const char *gameObject,
            const char *listener)
{
    char buf[256];
    snprintf(buf, sizeof buf, "sfunityoffline: extend %s -> %s.%s, nothing to extend here",
             str(data), str(gameObject), str(listener));
    say(ctx, buf);
}
