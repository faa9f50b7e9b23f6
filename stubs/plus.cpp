// plus.cpp - stand-in of the recognition engine's "plus" API (librecapiplus), not the engine.
#include "recapi.h"
