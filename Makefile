# Builds the game (net48) and the stand-in library (32-bit C) into build/, and runs both on the
# 32-bit Mono that .ci/run sets up in $(MONO32). The library's file name is taken from the
# DllImports of src/Game.cs.
NAME := $(shell grep -m1 -o 'DllImport[^"]*"[^"]*' src/Game.cs | cut -d'"' -f2)
UB := $(shell grep -o 'EntryPoint="?ub@[^"]*' src/Game.cs | cut -d'"' -f2)
MONO32 ?= /opt/mono32
MONO := MONO_CFG_DIR=$(MONO32)/etc $(MONO32)/usr/bin/mono-sgen
XUNIT = $(shell dotnet nuget locals global-packages -l | sed "s/^global-packages: //")xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
CC32 ?= gcc -m32

.PHONY: build test run

build:
	dotnet build src -c Release -o build --nologo -v q
	$(CC32) -shared -fPIC -O1 -Wall -Wno-unused-parameter -o "build/$(NAME)" stubs/*.c -Wl,--no-as-needed -lm
	printf '<configuration><dllmap dll="%s"><dllentry dll="%s" name="%s" target="SkinMesh_DrawMeshContainer"/></dllmap></configuration>\n' \
		"$(NAME)" "$(NAME)" "$(UB)" > build/Game.exe.config

test: build
	dotnet build tests -c Release -o build/tests --nologo -v q
	cp "build/$(NAME)" build/Game.exe.config build/tests/
	rm -rf build/tests/data && cp -r data build/tests/
	cd build/tests && $(MONO) $(XUNIT) Tests.dll -noshadow

run: build
	$(MONO) build/Game.exe
