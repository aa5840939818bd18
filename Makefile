SRC := $(shell find src -name '*.cs')
DLL := src/bin/Program.dll
DB := src/App_Data/site.db

all: $(DLL) $(DB)

$(DLL): $(SRC)
	mkdir -p src/bin
	mcs -target:library -out:$@ -r:System.Web.dll -r:System.Web.Extensions.dll -r:System.Data.dll \
		-r:System.Drawing.dll -r:System.Configuration.dll -r:Mono.Data.Sqlite.dll $(SRC)

$(DB):
	sqlite3 $@ < src/App_Data/schema.sql

test: all
	bash tests/run.sh

run: all
	bash serve.sh src

.PHONY: all test run
