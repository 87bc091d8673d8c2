/*
 * Stand-in for Capture.dll, Caprow's DirectShow capture library, built into libCapture.so.
 * Execute starts Debian's ffmpeg in the background: x11grab of $DISPLAY for the screen
 * rectangle and a silent lavfi source for the sound input (there is no sound device here),
 * written as uncompressed video first, then PCM sound, into an AVI. Complete stops it.
 */
#define _GNU_SOURCE
#include <fcntl.h>
#include <signal.h>
#include <spawn.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/wait.h>
#include <unistd.h>

extern char **environ;

static pid_t recorder;
static int recorder_input = -1;

/* The strings come as UTF-16 (CharSet.Unicode). */
static void to_utf8(const uint16_t *text, char *out, size_t size)
{
	size_t n = 0;
	for (; text && *text && n + 4 < size; text++) {
		unsigned c = *text;
		if (c < 0x80) {
			out[n++] = c;
		} else if (c < 0x800) {
			out[n++] = 0xc0 | c >> 6;
			out[n++] = 0x80 | (c & 0x3f);
		} else {
			out[n++] = 0xe0 | c >> 12;
			out[n++] = 0x80 | (c >> 6 & 0x3f);
			out[n++] = 0x80 | (c & 0x3f);
		}
	}
	out[n] = 0;
}

/* Nothing to prepare: each Execute starts an ffmpeg of its own. */
void Initialize(void)
{
}

int Execute(const uint16_t *outputFilePath, int isAudioCaptureOnly, const uint16_t *videoCompressorFilterName,
	int monitorNum, int left, int top, int right, int bottom, int frameRate, int avgTimePerFrame,
	int audioSamplesPerSec, int audioBitsPerSample, int audioChannels)
{
	char path[4096], rate[16], size[32], screen[256], sound[64];
	const char *display = getenv("DISPLAY");
	char *pcm = audioBitsPerSample == 8 ? "pcm_u8" : "pcm_s16le";
	int pipe_fds[2];
	pid_t pid;
	posix_spawn_file_actions_t actions;

	if (recorder) {
		return -1;
	}
	to_utf8(outputFilePath, path, sizeof path);
	snprintf(rate, sizeof rate, "%d", frameRate);
	snprintf(size, sizeof size, "%dx%d", right - left, bottom - top);
	snprintf(screen, sizeof screen, "%s+%d,%d", display ? display : ":0", left, top);
	snprintf(sound, sizeof sound, "anullsrc=r=%d:cl=%s", audioSamplesPerSec, audioChannels == 1 ? "mono" : "stereo");

	char *video_args[] = { "ffmpeg", "-loglevel", "error", "-y", "-f", "x11grab", "-framerate", rate,
		"-video_size", size, "-i", screen, "-re", "-f", "lavfi", "-i", sound,
		"-c:v", "rawvideo", "-pix_fmt", "bgr24", "-c:a", pcm, path, NULL };
	char *audio_args[] = { "ffmpeg", "-loglevel", "error", "-y", "-re", "-f", "lavfi", "-i", sound,
		"-c:a", pcm, path, NULL };

	/* ffmpeg reads "q" from its standard input to finish the file and stop. */
	if (pipe2(pipe_fds, O_CLOEXEC) != 0) {
		return -1;
	}
	posix_spawn_file_actions_init(&actions);
	posix_spawn_file_actions_adddup2(&actions, pipe_fds[0], 0);
	int failed = posix_spawnp(&pid, "ffmpeg", &actions, NULL, isAudioCaptureOnly ? audio_args : video_args, environ);
	posix_spawn_file_actions_destroy(&actions);
	close(pipe_fds[0]);
	if (failed) {
		close(pipe_fds[1]);
		return -1;
	}

	/* An ffmpeg that ends at once (no display, an area off the screen) records nothing. */
	usleep(500000);
	if (waitpid(pid, NULL, WNOHANG) != 0) {
		close(pipe_fds[1]);
		return -1;
	}
	recorder = pid;
	recorder_input = pipe_fds[1];
	return 0;
}

int Complete(void)
{
	int status = -1;

	if (!recorder) {
		return -1;
	}
	if (write(recorder_input, "q", 1) != 1) {
		kill(recorder, SIGINT);
	}
	close(recorder_input);
	waitpid(recorder, &status, 0);
	recorder = 0;
	recorder_input = -1;
	return WIFEXITED(status) && WEXITSTATUS(status) == 0 ? 0 : 1;
}

int IsCompleted(void)
{
	return recorder == 0;
}
