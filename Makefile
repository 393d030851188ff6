# Builds both programs, the stand-ins of stubs/ and the placeholder art into build/, laid out as
# the device's program folder; `make test` runs the tests under Xvfb.
MCS = mcs -sdk:4.8 -nologo
B = build
ART = smokedbar.jpg smokedbartop.jpg smokedbarbot.jpg s/1.jpg s/2.jpg s/3.jpg s/4.jpg s/10.jpg s/icSMS.jpg s/icMiss.jpg
PROGRAMS = $(B)/PocketShield.exe $(B)/SkinBuilder.exe $(B)/pckshd.exe $(B)/pckshdControler.exe $(B)/libcoredll.so

all: $(PROGRAMS) $(addprefix $(B)/,$(ART))

$(B)/PocketShield.exe: PocketShield/Program.cs | $(B)
	$(MCS) -target:winexe -r:System.Windows.Forms -out:$@ $^

$(B)/SkinBuilder.Form1.resources: SkinBuilder/Form1.resx | $(B)
	resgen $< $@

$(B)/SkinBuilder.exe: $(wildcard SkinBuilder/*.cs SkinBuilder/Properties/*.cs) $(B)/SkinBuilder.Form1.resources $(B)/HartleyCF.dll $(B)/Microsoft.WindowsCE.Forms.dll
	$(MCS) -target:winexe -r:System.Windows.Forms -r:System.Drawing -r:$(B)/HartleyCF.dll -r:$(B)/Microsoft.WindowsCE.Forms.dll \
		-resource:$(B)/SkinBuilder.Form1.resources -out:$@ $(filter %.cs,$^)

$(B)/HartleyCF.dll: stubs/HartleyCF.cs | $(B)
	$(MCS) -target:library -r:System.Windows.Forms -out:$@ $^

$(B)/Microsoft.WindowsCE.Forms.dll: stubs/Microsoft.WindowsCE.Forms.cs | $(B)
	$(MCS) -target:library -out:$@ $^

$(B)/pckshd.exe: stubs/pckshd.cs | $(B)
	$(MCS) -r:System.Windows.Forms -out:$@ $^

$(B)/pckshdControler.exe: stubs/pckshdControler.cs | $(B)
	$(MCS) -out:$@ $^

$(B)/libcoredll.so: stubs/coredll.c | $(B)
	gcc -shared -fPIC -O2 -Wall -o $@ $< $$(pkg-config --cflags --libs x11 cairo)

$(B):
	mkdir -p $@

$(B)/%.jpg: SkinBuilder/%.jpg
	@mkdir -p $(dir $@)
	cp $< $@

$(B)/Tests.dll: $(wildcard tests/*.cs) $(PROGRAMS)
	$(MCS) -target:library -pkg:nunit -r:System.Windows.Forms -r:System.Drawing -r:$(B)/SkinBuilder.exe \
		-r:$(B)/Microsoft.WindowsCE.Forms.dll -out:$@ $(filter %.cs,$^)

test: all $(B)/Tests.dll
	MONO_REGISTRY_PATH=$$(mktemp -d) xvfb-run -a -s "-screen 0 640x480x24" \
		nunit-console -nologo -noshadow -noresult -labels $(B)/Tests.dll
	# The classic save once more on the HD screen, 800 wide, whose skin is 800 rows high.
	MONO_REGISTRY_PATH=$$(mktemp -d) xvfb-run -a -s "-screen 0 800x480x24" \
		nunit-console -nologo -noshadow -noresult -labels -run=SkinBuilder.Tests.SkinBuilderTests.SaveClassic $(B)/Tests.dll

clean:
	rm -rf $(B)

.PHONY: all test clean
