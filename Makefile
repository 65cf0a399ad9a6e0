APP = src/AutoUpdate/App
TESTS = src/AutoUpdate/Tests

all:
	xbuild /nologo /verbosity:quiet $(APP)/UpdateApp.csproj
	gcc -shared -fPIC -o $(APP)/bin/Debug/libwininet.so stubs/wininet.c

test: all
	xbuild /nologo /verbosity:quiet $(TESTS)/UpdateApp.Tests.csproj
	cp $(APP)/bin/Debug/libwininet.so $(TESTS)/bin/Debug/
	xvfb-run -a nunit-console -nologo $(TESTS)/bin/Debug/UpdateApp.Tests.dll

.PHONY: all test
