/* XactInterface: the native side of src/Imports.cs, written over FACT, the XACT3 engine of
 * libfaudio. Every handle handed to C# is a FACT pointer; every HRESULT is FACT's own result code
 * widened to 64 bits (0 for success, mostly 1 for a failure), and every C# bool arrives as an int.
 * Only the imports that the C# classes call have a body here.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <FACT.h>
#include <FACT3D.h>

typedef int64_t HRESULT;

/* Memory and files that FACT keeps using while a wave bank or engine lives: the in-memory wave
 * bank buffers, the streaming wave bank files and the 3D instance. They are released when their
 * wave bank is destroyed, or else together when their engine shuts down. */
typedef struct Resource
{
	FACTAudioEngine *engine;
	FACTWaveBank *waveBank;
	void *memory;
	FAudioIOStream *file;
	struct Resource *next;
} Resource;

static Resource *resources = NULL;

static void KeepResource(FACTAudioEngine *engine, FACTWaveBank *waveBank, void *memory,
	FAudioIOStream *file)
{
	Resource *resource = (Resource *) malloc(sizeof(Resource));
	resource->engine = engine;
	resource->waveBank = waveBank;
	resource->memory = memory;
	resource->file = file;
	resource->next = resources;
	resources = resource;
}

/* Releases what the engine kept, or, with a NULL engine, what the wave bank kept. */
static void ReleaseResources(FACTAudioEngine *engine, FACTWaveBank *waveBank)
{
	Resource **link = &resources;
	while (*link != NULL)
	{
		Resource *resource = *link;
		if (engine != NULL ? resource->engine != engine : resource->waveBank != waveBank)
		{
			link = &resource->next;
			continue;
		}
		*link = resource->next;
		if (resource->file != NULL)
		{
			FAudio_close(resource->file);
		}
		free(resource->memory);
		free(resource);
	}
}

/* Reads a whole file into a new buffer; NULL when it can't be read. */
static void *ReadWholeFile(const char *path, uint32_t *size)
{
	FILE *file = fopen(path, "rb");
	void *buffer = NULL;
	long length;
	if (file == NULL)
	{
		return NULL;
	}
	if (fseek(file, 0, SEEK_END) == 0 && (length = ftell(file)) > 0 && fseek(file, 0, SEEK_SET) == 0)
	{
		buffer = malloc(length);
		if (fread(buffer, 1, length, file) != (size_t) length)
		{
			free(buffer);
			buffer = NULL;
		}
		*size = (uint32_t) length;
	}
	fclose(file);
	return buffer;
}

/* COM: there is none here, so both calls succeed and do nothing. */

HRESULT XI_CoInitializeEx(void *pvReserved, uint32_t dwCoInit)
{
	return 0;
}

void XI_CoUninitialize(void)
{
}

/* Engine */

FACTAudioEngine *XI_XACT3CreateEngine(uint32_t dwCreationFlags)
{
	FACTAudioEngine *engine = NULL;
	if (FACTCreateEngine(dwCreationFlags, &engine) != 0)
	{
		return NULL;
	}
	return engine;
}

void *XI_ENGINE_InitHelper(FACTAudioEngine *engine, const char *pSettingsFile)
{
	FACTRuntimeParameters params;
	uint8_t *x3dInstance;
	uint32_t size;
	uint32_t result;
	void *settings = ReadWholeFile(pSettingsFile, &size);
	if (engine == NULL || settings == NULL)
	{
		free(settings);
		return NULL;
	}
	memset(&params, 0, sizeof(params));
	params.lookAheadTime = FACT_ENGINE_LOOKAHEAD_DEFAULT;
	params.pGlobalSettingsBuffer = settings;
	params.globalSettingsBufferSize = size;
	result = FACTAudioEngine_Initialize(engine, &params);
	/* FACT keeps its own copy of the settings. */
	free(settings);
	if (result != 0)
	{
		return NULL;
	}
	x3dInstance = (uint8_t *) malloc(F3DAUDIO_HANDLE_BYTESIZE);
	if (FACT3DInitialize(engine, x3dInstance) != 0)
	{
		free(x3dInstance);
		return NULL;
	}
	KeepResource(engine, NULL, x3dInstance, NULL);
	return x3dInstance;
}

HRESULT XI_ENGINE_DoWork(FACTAudioEngine *engine)
{
	return FACTAudioEngine_DoWork(engine);
}

uint16_t XI_ENGINE_GetGlobalVariableIndex(FACTAudioEngine *engine, const char *szFriendlyName)
{
	return FACTAudioEngine_GetGlobalVariableIndex(engine, szFriendlyName);
}

float XI_ENGINE_GetGlobalVariable(FACTAudioEngine *engine, uint16_t nIndex)
{
	float value = 0.0f;
	FACTAudioEngine_GetGlobalVariable(engine, nIndex, &value);
	return value;
}

HRESULT XI_ENGINE_SetGlobalVariable(FACTAudioEngine *engine, uint16_t nIndex, float nValue)
{
	return FACTAudioEngine_SetGlobalVariable(engine, nIndex, nValue);
}

uint16_t XI_ENGINE_GetCategory(FACTAudioEngine *engine, const char *szFriendlyName)
{
	return FACTAudioEngine_GetCategory(engine, szFriendlyName);
}

HRESULT XI_ENGINE_Pause(FACTAudioEngine *engine, uint16_t nCategory, int32_t fPause)
{
	return FACTAudioEngine_Pause(engine, nCategory, fPause);
}

HRESULT XI_ENGINE_SetVolume(FACTAudioEngine *engine, uint16_t nCategory, float nVolume)
{
	return FACTAudioEngine_SetVolume(engine, nCategory, nVolume);
}

HRESULT XI_ENGINE_Stop(FACTAudioEngine *engine, uint16_t nCategory, uint32_t dwFlags)
{
	return FACTAudioEngine_Stop(engine, nCategory, dwFlags);
}

/* ShutDown destroys every bank and cue of the engine; after it, what they used is released. */
HRESULT XI_ENGINE_ShutDown(FACTAudioEngine *engine)
{
	uint32_t result = FACTAudioEngine_ShutDown(engine);
	ReleaseResources(engine, NULL);
	return result;
}

HRESULT XI_ENGINE_Release(FACTAudioEngine *engine)
{
	return FACTAudioEngine_Release(engine);
}

/* Wave banks */

FACTWaveBank *XI_WAVEBANK_CreateInMemory(FACTAudioEngine *engine, const char *xwbfile)
{
	FACTWaveBank *waveBank = NULL;
	uint32_t size;
	void *buffer = ReadWholeFile(xwbfile, &size);
	if (buffer == NULL)
	{
		return NULL;
	}
	if (FACTAudioEngine_CreateInMemoryWaveBank(engine, buffer, size, 0, 0, &waveBank) != 0)
	{
		free(buffer);
		return NULL;
	}
	/* FACT reads the waves from this buffer, so it stays until the bank or engine goes. */
	KeepResource(engine, waveBank, buffer, NULL);
	return waveBank;
}

FACTWaveBank *XI_WAVEBANK_CreateStreaming(FACTAudioEngine *engine, const char *xwbfile,
	int32_t offset, int16_t packetsize)
{
	FACTStreamingParameters params;
	FACTWaveBank *waveBank = NULL;
	/* FAudio_fopen crashes on a file that can't be opened, so that is checked first. */
	FILE *check = fopen(xwbfile, "rb");
	if (check == NULL)
	{
		return NULL;
	}
	fclose(check);
	memset(&params, 0, sizeof(params));
	params.file = FAudio_fopen(xwbfile);
	params.offset = (uint32_t) offset;
	params.packetSize = (uint16_t) packetsize;
	if (FACTAudioEngine_CreateStreamingWaveBank(engine, &params, &waveBank) != 0)
	{
		FAudio_close((FAudioIOStream *) params.file);
		return NULL;
	}
	KeepResource(engine, waveBank, NULL, (FAudioIOStream *) params.file);
	return waveBank;
}

/* FACT also destroys the cues that are playing from the bank. */
HRESULT XI_WAVEBANK_Destroy(FACTWaveBank *waveBank)
{
	uint32_t result = FACTWaveBank_Destroy(waveBank);
	ReleaseResources(NULL, waveBank);
	return result;
}

/* Sound banks */

FACTSoundBank *XI_SOUNDBANK_Create(FACTAudioEngine *engine, const char *xsbfile)
{
	FACTSoundBank *soundBank = NULL;
	uint32_t size;
	uint32_t result;
	void *buffer = ReadWholeFile(xsbfile, &size);
	if (buffer == NULL)
	{
		return NULL;
	}
	result = FACTAudioEngine_CreateSoundBank(engine, buffer, size, 0, 0, &soundBank);
	/* FACT keeps its own copy of the sound bank. */
	free(buffer);
	return result == 0 ? soundBank : NULL;
}

/* FACT also destroys the bank's cues. */
HRESULT XI_SOUNDBANK_Destroy(FACTSoundBank *soundBank)
{
	return FACTSoundBank_Destroy(soundBank);
}

float XI_SOUNDBANK_GetState(FACTSoundBank *soundBank)
{
	uint32_t state = 0;
	FACTSoundBank_GetState(soundBank, &state);
	return (float) state;
}

uint16_t XI_SOUNDBANK_GetCueIndex(FACTSoundBank *soundBank, const char *szFriendlyName)
{
	return FACTSoundBank_GetCueIndex(soundBank, szFriendlyName);
}

FACTCue *XI_SOUNDBANK_Prepare(FACTSoundBank *soundBank, uint16_t nCueIndex, uint32_t dwFlags,
	int32_t timeOffset)
{
	FACTCue *cue = NULL;
	if (FACTSoundBank_Prepare(soundBank, nCueIndex, dwFlags, timeOffset, &cue) != 0)
	{
		return NULL;
	}
	return cue;
}

void XI_SOUNDBANK_Play(FACTSoundBank *soundBank, uint16_t nCueIndex, uint32_t dwFlags,
	int32_t timeOffset)
{
	FACTSoundBank_Play(soundBank, nCueIndex, dwFlags, timeOffset, NULL);
}

/* Cues */

HRESULT XI_CUE_Play(FACTCue *cue)
{
	return FACTCue_Play(cue);
}

HRESULT XI_CUE_Pause(FACTCue *cue, int32_t fPause)
{
	return FACTCue_Pause(cue, fPause);
}

uint32_t XI_CUE_GetState(FACTCue *cue)
{
	uint32_t state = 0;
	FACTCue_GetState(cue, &state);
	return state;
}

HRESULT XI_CUE_Destroy(FACTCue *cue)
{
	return FACTCue_Destroy(cue);
}

HRESULT XI_CUE_Stop(FACTCue *cue, uint64_t dwFlags)
{
	return FACTCue_Stop(cue, (uint32_t) dwFlags);
}

uint16_t XI_CUE_GetVariableIndex(FACTCue *cue, const char *szFriendlyName)
{
	return FACTCue_GetVariableIndex(cue, szFriendlyName);
}

float XI_CUE_GetVariable(FACTCue *cue, uint16_t nIndex)
{
	float value = 0.0f;
	FACTCue_GetVariable(cue, nIndex, &value);
	return value;
}

HRESULT XI_CUE_SetVariable(FACTCue *cue, uint16_t nIndex, float nValue)
{
	return FACTCue_SetVariable(cue, nIndex, nValue);
}

/* 3D positioning */

/* The C# vectors are in XNA's right-handed convention; F3DAudio is left-handed, so Z is negated. */
static F3DAUDIO_VECTOR LeftHanded(const F3DAUDIO_VECTOR *vector)
{
	F3DAUDIO_VECTOR result = { vector->x, vector->y, -vector->z };
	return result;
}

HRESULT XI_XNAApply3D(FACTCue *cue, FACTAudioEngine *engine, uint8_t *x3dInstance,
	const F3DAUDIO_VECTOR *listenForward, const F3DAUDIO_VECTOR *listenPosition,
	const F3DAUDIO_VECTOR *listenUp, const F3DAUDIO_VECTOR *listenVelocity,
	float DopplerScale,
	const F3DAUDIO_VECTOR *emitForward, const F3DAUDIO_VECTOR *emitPosition,
	const F3DAUDIO_VECTOR *emitUp, const F3DAUDIO_VECTOR *emitVelocity)
{
	F3DAUDIO_LISTENER listener;
	F3DAUDIO_EMITTER emitter;
	F3DAUDIO_DSP_SETTINGS dspSettings;
	FAudioWaveFormatExtensible mixFormat;
	uint32_t result;

	memset(&listener, 0, sizeof(listener));
	listener.OrientFront = LeftHanded(listenForward);
	listener.OrientTop = LeftHanded(listenUp);
	listener.Position = LeftHanded(listenPosition);
	listener.Velocity = LeftHanded(listenVelocity);

	memset(&emitter, 0, sizeof(emitter));
	emitter.OrientFront = LeftHanded(emitForward);
	emitter.OrientTop = LeftHanded(emitUp);
	emitter.Position = LeftHanded(emitPosition);
	emitter.Velocity = LeftHanded(emitVelocity);
	emitter.ChannelCount = 1;
	emitter.CurveDistanceScaler = 1.0f;
	emitter.DopplerScaler = DopplerScale;

	memset(&mixFormat, 0, sizeof(mixFormat));
	result = FACTAudioEngine_GetFinalMixFormat(engine, &mixFormat);
	if (result != 0)
	{
		return result;
	}
	memset(&dspSettings, 0, sizeof(dspSettings));
	dspSettings.SrcChannelCount = 1;
	dspSettings.DstChannelCount = mixFormat.Format.nChannels;
	dspSettings.pMatrixCoefficients = (float *) calloc(dspSettings.DstChannelCount, sizeof(float));

	result = FACT3DCalculate(x3dInstance, &listener, &emitter, &dspSettings);
	if (result == 0)
	{
		result = FACT3DApply(&dspSettings, cue);
	}
	free(dspSettings.pMatrixCoefficients);
	return result;
}
